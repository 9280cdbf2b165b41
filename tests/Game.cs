using System;
using System.Diagnostics;
using System.IO;

// one game at a time: the scenes run at real time, and the engine thinks on its own thread
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs the example as a user does: commands on stdin, one data folder a "phone".
public class Game
{
	/// <summary>
	/// Every Game gets its own folder. Runs on the same instance share it, like restarting the app
	/// on one phone.
	/// </summary>
	public readonly string data = Path.Combine(Path.GetTempPath(), "chess-test-" + Guid.NewGuid().ToString("N"));

	public string Run(string commands, string scene = null)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		if(scene != null)
			psi.ArgumentList.Add(scene);
		psi.RedirectStandardInput = true;
		psi.RedirectStandardOutput = true;
		psi.Environment["PERSISTENT_DATA_PATH"] = data;
		using(Process p = Process.Start(psi))
		{
			// "; " separates commands. The final newline ends the last command, and closing stdin
			// ends the list.
			p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			p.StandardInput.Close();
			// Read all output before WaitForExit, or a full pipe buffer would block both
			// processes.
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	// a move by two taps on a board seen from white's side: "e2e4" -> "tap 450 150; tap 450 350; wait 0.4"
	public static string Taps(params string[] moves)
	{
		string s = "";
		foreach(string m in moves)
			s += string.Format("tap {0} {1}; tap {2} {3}; wait 0.4; ", 50 + 100 * (m[0] - 'a'), 50 + 100 * (m[1] - '1'), 50 + 100 * (m[2] - 'a'), 50 + 100 * (m[3] - '1'));
		return s;
	}

	// the last `show`'s board, top row first
	public static string Board(string output)
	{
		int i = output.LastIndexOf("board:\n");
		// Eight rows of 8 squares plus a newline make 72 characters. Newlines become '/', so the
		// result ends with '/'. The output must contain a "board:" line.
		return output.Substring(i + 7, 72).Replace("\n", "/");
	}

	// what the last `show` printed for NAME ("label LblWin: YOU WON!" -> "YOU WON!")
	public static string Shown(string output, string kind, string name)
	{
		string key = kind + " " + name + ": ";
		int i = output.LastIndexOf(key);
		// null when the name was never shown; the value runs to the end of its line.
		return i < 0 ? null : output.Substring(i + key.Length, output.IndexOf('\n', i) - i - key.Length);
	}
}
