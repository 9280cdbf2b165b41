// The host: what the Unity player and the editor's scenes were. Builds the scenes and prefabs,
// starts the first scene, runs frames and feeds the input read from stdin (commands in README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Runs commands from stdin until end of input or until quit is set; blank lines and lines
	/// starting with # are skipped, and every other line is echoed with "&gt; " first.
	/// </summary>
	public static int Main(string[] args)
	{
		// Invariant culture for this thread and later ones makes F parse, and Show format, with a
		// dot on any machine locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.Register();
		UICamera.Install();
		EngineHost.onSceneLoaded += name => Console.WriteLine("scene: " + name);
		// The first argument, if any, names the starting scene.
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "GameMainMenu");
		Frames(3);
		string line;
		while(!EngineHost.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if(line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			// A failing command, such as one with too few words or an unknown name, only prints
			// its message; the loop goes on.
			try
			{
				Command(line);
			}
			catch(Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		Console.Out.Flush();
		Environment.Exit(0);
		return 0;
	}

	static void Frames(int n)
	{
		for(int i = 0; i < n && !EngineHost.quit; i++)
			EngineHost.Frame();
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Find sees only active objects, so a name under a hidden panel fails here.
	/// </summary>
	static GameObject Named(string name)
	{
		GameObject go = GameObject.Find(name);
		if(go == null)
			throw new Exception("no active object " + name);
		return go;
	}

	static void Command(string line)
	{
		// p[0] always exists: Main never passes an empty line.
		string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(p[0])
		{
			case "click":
			{
				GameObject go = Named(p[1]);
				// The click waits for the next frame's input step: the handler removes itself
				// there, so it fires once, and four frames then let the result play out.
				Action once = null;
				once = () => { EngineHost.onInput -= once; UICamera.Click(go); };
				EngineHost.onInput += once;
				Frames(4);
			}
			break;
			case "tap":
				EngineHost.SetMouse(F(p[1]), F(p[2]), true);
				Frames(1);
				EngineHost.SetMouse(F(p[1]), F(p[2]), false);
				Frames(4);
				break;
			case "drag":
			{
				Vector3 from = Named(p[1]).transform.position;
				Move(from.x, from.y, F(p[2]), F(p[3]));
			}
			break;
			case "swipe":
				Move(F(p[1]), F(p[2]), F(p[3]), F(p[4]));
				break;
			case "type":
				// The text is the rest of the line after the name, with inner spaces kept: "type
				// InputName my game" sets "my game".
				Named(p[1]).GetComponent<UIInput>().value = line.Substring(line.IndexOf(p[1]) + p[1].Length).Trim();
				Frames(2);
				break;
			case "slide":
				Named(p[1]).GetComponent<UISlider>().value = F(p[2]);
				Frames(2);
				break;
			case "wait":
				EngineHost.RunFor(F(p[1]));
				break;
			case "screen":
				Screen.SetResolution((int)F(p[1]), (int)F(p[2]), true);
				Frames(3);
				break;
			case "pause":
				EngineHost.Pause(true);
				Frames(2);
				break;
			case "resume":
				EngineHost.Pause(false);
				Frames(2);
				break;
			case "send":
			{
				bool plugin = p[1] == "VKAndroidManager" || p[1] == "AdMobManager";	// UnitySendMessage: always a string
				if(p[1] == "VKAndroidManager" && (p[2] == "onAccessDenied" || p[2].Contains("Token")))
					com.gartanix.vksdk.VKUnityPlugin.Answered();	// the login's answer: the plug-in's own is dropped
				// Plugin receivers always get a string, empty when no words follow; other objects
				// get an argument only when words follow.
				if(p.Length > 3 || plugin)
					Named(p[1]).SendMessage(p[2], string.Join(" ", p.Skip(3)));
				else
					Named(p[1]).SendMessage(p[2]);
				Frames(3);
			}
			break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + p[0]);
				break;
		}
	}

	// press, a move over a few frames, release
	static void Move(float x1, float y1, float x2, float y2)
	{
		EngineHost.SetMouse(x1, y1, true);
		Frames(1);
		// Six even steps, one frame each: from (0,0) to (60,120) the pointer passes (10,20),
		// (20,40) and on to (60,120) before release.
		for(int i = 1; i <= 6; i++)
		{
			EngineHost.SetMouse(x1 + (x2 - x1) * i / 6, y1 + (y2 - y1) * i / 6, true);
			Frames(1);
		}
		EngineHost.SetMouse(x2, y2, false);
		Frames(4);
	}

	static void Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + EngineHost.sceneName);
		char[,] board = null;
		// A snapshot list is walked; objects inactive in the hierarchy are skipped.
		foreach(GameObject go in EngineHost.SceneObjects.ToList())
		{
			if(!go.activeInHierarchy)
				continue;
			PositionFigure pf = go.GetComponent<PositionFigure>();
			PositionEditFig pe = go.GetComponent<PositionEditFig>();
			// Figures go only on the board, which is made at the first figure met, so a scene
			// without figures prints no board.
			if(pf != null || pe != null)
			{
				if(board == null)
					board = new char[8, 8];
				if(pf != null && pf.IsFigureUnderDesk())
				{
					Vector2 c = pf.ScreenPosToXYDeskPos();
					board[(int)c.x, (int)c.y] = Letter(pf.GetColorFigure(), pf.GetKindFigure());
				}
				// Only editor figures parented directly to the PoleEdit object count; tray and
				// dragged figures do not, and castling tokens, which have no letter, get their own
				// line.
				if(pe != null && PoleEdit.GetSelfObject() != null && go.transform.parent == PoleEdit.GetSelfObject().transform)
				{
					char ch = Letter(pe.color_figure, pe.kind_figure);
					if(ch != '\0')
						board[pe.GetXDesk(), pe.GetYDesk()] = ch;
					else
						sb.AppendLine("castling " + go.name + ": on board");
				}
				continue;
			}
			// An input's label is left out in favour of the input line; a toggle that also has a
			// UIButton reports as a toggle.
			if(go.GetComponent<UILabel>() != null && go.GetComponent<UIInput>() == null)
				sb.AppendLine("label " + go.name + ": " + go.GetComponent<UILabel>().text);
			if(go.GetComponent<UIToggle>() != null)
				sb.AppendLine("toggle " + go.name + ": " + (go.GetComponent<UIToggle>().value ? "on" : "off"));
			else if(go.GetComponent<UIButton>() != null)
				sb.AppendLine("button " + go.name + ": " + (go.GetComponent<UIButton>().isEnabled ? "enabled" : "disabled"));
			if(go.GetComponent<UISlider>() != null)
				sb.AppendLine("slider " + go.name + ": " + go.GetComponent<UISlider>().value.ToString("0.00"));
			if(go.GetComponent<UIInput>() != null)
				sb.AppendLine("input " + go.name + ": " + go.GetComponent<UIInput>().value);
			if(go.GetComponent<UIRoot>() != null)
				sb.AppendLine("root " + go.name + ": " + go.GetComponent<UIRoot>().manualHeight);
			if(go.GetComponent<TweenAlpha>() != null && go.GetComponent<TweenAlpha>().enabled)
				sb.AppendLine("fading " + go.name + ": " + go.GetComponent<TweenAlpha>().value.ToString("0.00"));
		}
		foreach(string tray in new[] { "TopGrid", "BottomGrid" })
			if(GameObject.Find(tray) != null)
				sb.AppendLine("tray " + tray + ": " + string.Concat(GameObject.Find(tray).transform.GetComponentsInChildren<PositionEditFig>(false).Select(f => Letter(f.color_figure, f.kind_figure)).Where(c => c != '\0')));
		if(board != null)
		{
			sb.AppendLine("board:");
			// Rank 7 prints first, x runs left to right, and '.' marks an empty cell.
			for(int y = 7; y >= 0; y--)
			{
				for(int x = 0; x < 8; x++)
					sb.Append(board[x, y] == '\0' ? '.' : board[x, y]);
				sb.AppendLine();
			}
		}
		Console.Write(sb.ToString());
	}

	/// <summary>
	/// The kind's numeric value indexes "PRKNQB"; a value past its end gives '\0', meaning no
	/// letter. Black is lower case: a black kind of value 3 gives 'n'.
	/// </summary>
	static char Letter(StaticData.COLOR_GAME_FIGURE color, EngineChess.t_kind_figures kind)
	{
		string s = "PRKNQB";
		if((int)kind >= s.Length)
			return '\0';
		char ch = s[(int)kind];
		return color == StaticData.COLOR_GAME_FIGURE.BLACK ? char.ToLower(ch) : ch;
	}
}
