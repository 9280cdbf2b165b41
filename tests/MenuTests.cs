/*
 * Each test drives the game through Game.Run, a script of semicolon-separated commands (click,
 * tap, slide, wait, screen, show), and checks the text it returns with Game.Shown, Game.Board and
 * Game.Substring-style searches. Several tests call Run more than once on the same Game and rely
 * on state carried between those calls.
 */
using System.IO;
using Xunit;

// J1-J7: the main menu, through the scene as the example builds it
public class MenuTests
{
	/// <summary>
	/// J5 asserts these two taps leave "....P..." as the board's fifth row, so this script plays
	/// the move its name gives in a game with TglUser switched on.
	/// </summary>
	const string two_players_e4 = "click BtnPlay; click TglUser; click BtnPlayGame; wait 0.5; tap 450 150; tap 450 350; wait 0.5; ";

	[Fact]
	public void J1_StartFindsSavedSettingsAndUnfinishedGame()
	{
		Game g = new Game();
		// The first Run only prepares state; the second Run on the same Game checks that the state
		// survived.
		g.Run("click TglSound; " + two_players_e4 + "click BtnMenu");
		string o = g.Run("show; click BtnPlay; show");
		Assert.Equal("on", Game.Shown(o, "toggle", "TglSound"));
		Assert.Contains("label LblContinue: Continue the previous game?", o);
	}

	[Fact]
	public void J2_SoundOffIsKept()
	{
		Game g = new Game();
		// Sound is toggled before the move, so no "sound: putfigure" line may appear.
		string o = g.Run("click TglSound; " + two_players_e4);
		Assert.DoesNotContain("sound: putfigure", o);
		// BtnNo turns down continuing, so the same move can be played again in a fresh game.
		string again = "click BtnPlay; click BtnNo; click BtnPlayGame; wait 0.5; tap 450 150; tap 450 350; wait 0.5";
		Assert.DoesNotContain("sound: putfigure", g.Run(again));
		// Toggling sound a second time brings the placement sound back.
		o = g.Run("click TglSound; " + again);
		Assert.Contains("sound: putfigure", o);
	}

	[Fact]
	public void J3_PreSettingsAreKept()
	{
		Game g = new Game();
		g.Run("click BtnPlay; click TglBlack; click TglUser; slide SliderDifficulty 0.25; click BtnPlayGame");
		string o = g.Run("click BtnPlay; show");
		Assert.Equal("on", Game.Shown(o, "toggle", "TglBlack"));
		// Choosing TglBlack must turn TglWhite off.
		Assert.Equal("off", Game.Shown(o, "toggle", "TglWhite"));
		Assert.Equal("on", Game.Shown(o, "toggle", "TglUser"));
		Assert.Equal("0.25", Game.Shown(o, "slider", "SliderDifficulty"));
	}

	[Fact]
	public void J4_NewGameFromTheMenu()
	{
		string o = new Game().Run("click BtnPlay; click BtnPlayGame; wait 0.3; show; " + Game.Taps("e2e4") + "click BtnMenu; click BtnPlay; click BtnNo; click BtnPlayGame; wait 0.5; " + Game.Taps("e2e4") + "wait 3; show");
		Assert.Contains("scene: GamePole", o);
		// Only the output before the first "> tap" is read, which is the board shown right after
		// the game starts: ranks split by '/', with '.' for empty squares.
		Assert.Equal("rnbqkbnr/pppppppp/......../......../......../......../PPPPPPPP/RNBQKBNR/", Game.Board(o.Substring(0, o.IndexOf("> tap"))));
		// the game left while the computer thought: the new game's computer answers
		Assert.NotEqual("rnbqkbnr/pppppppp/", Game.Board(o).Substring(0, 18));
	}

	[Fact]
	public void J5_ContinueThePreviousGameYesNo()
	{
		Game g = new Game();
		g.Run(two_players_e4 + "click BtnMenu");
		string o = g.Run("click BtnPlay; click BtnNo; show");
		Assert.Equal("on", Game.Shown(o, "toggle", "TglUser"));
		// Shown returns null for a control that is not listed, so the question buttons are gone
		// after BtnNo.
		Assert.Null(Game.Shown(o, "button", "BtnYes"));
		o = g.Run("click BtnPlay; click BtnYes; wait 1; show");
		Assert.Contains("scene: GamePole", o);
		Assert.Equal("....P...", Game.Board(o).Split('/')[4]);
	}

	[Fact]
	public void J6_HomeMainMenuExit()
	{
		string o = new Game().Run("click BtnHome; click BtnPlay; click BtnMenu; show; click BtnExit; show");
		Assert.Contains("open url: http://www.games.example/en/Main/", o);
		Assert.Equal("enabled", Game.Shown(o, "button", "BtnPlay"));
		// The exit line must be the last output.
		Assert.EndsWith("> click BtnExit\nandroid: AdMobUnityPlugin.destroyBanner()\n", o);
	}

	[Fact]
	public void J7_FitToTheScreen()
	{
		Game g = new Game();
		// A portrait screen gives the root 1422 and a landscape one gives 1280.
		Assert.Equal("1422", Game.Shown(g.Run("screen 1080 1920; show"), "root", "UI Root"));
		Assert.Equal("1280", Game.Shown(g.Run("screen 1920 1080; show"), "root", "UI Root"));
	}
}
