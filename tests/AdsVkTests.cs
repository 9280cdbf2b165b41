/*
 * Drives the app through Game.Run with scripted clicks and taps, then checks with InOrder that the
 * ad and VK plugin calls it prints come in the expected order. The shared Mate script starts a
 * two-player game and plays a four-move mate, so each test can reach the result panel. The VK
 * tests also check the path of the posted picture and the state of the sign-in button. The
 * test-screen test reads the frame header of the saved JPEG to get the image size.
 */
using System.IO;
using System.Linq;
using Xunit;

// J20-J22: ads, VK sign-in and wall post, the VK/AdMob test screen
public class AdsVkTests
{
	// two players, fool's mate by taps: the result panel
	const string Mate = "click BtnPlay; click TglUser; click BtnPlayGame; wait 0.5; "
		+ "tap 550 150; tap 550 250; wait 0.4; tap 450 650; tap 450 450; wait 0.4; "
		+ "tap 650 150; tap 650 350; wait 0.4; tap 350 750; tap 750 350; wait 0.4; wait 2; ";

	// each part found after the one before
	static void InOrder(string output, params string[] parts)
	{
		// Each search starts just past the previous match, so the parts must appear in the given
		// order and cannot overlap. With the output "a b a" and the parts "a", "a", the first is
		// found at 0 and the second at 4.
		int i = 0;
		foreach(string part in parts)
		{
			int j = output.IndexOf(part, i);
			Assert.True(j >= 0, "not found after " + i + ": " + part);
			i = j + part.Length;
		}
	}

	[Fact]
	public void J20_BannerPerScreenAndInterstitial()
	{
		string o = new Game().Run("click BtnPlay; click BtnMenu; " + Mate + "show; click BtnWinMenu");
		// Each step must follow the one before it, so this fixes the whole sequence of banner and
		// interstitial calls: from the main menu, through the play screen and the game scene, to
		// the result panel, and back to the menu.
		InOrder(o, "scene: GameMainMenu", "destroyBanner()",
			"> click BtnPlay", "showBanner(YOUR_ADMOB_BANNER_UNIT_ID, 1)", "hideBanner(false)", "onAdFailedToLoadBanner: 2",
			"> click BtnMenu", "hideBanner(true)",
			"> click BtnPlayGame", "showBanner(", "scene: GamePole", "onAdFailedToLoadBanner: 2",
			"requestInterstitalAd(YOUR_ADMOB_INTERSTITIAL_UNIT_ID)", "onAdFailedToLoadInterstitial: 2",
			"> show", "label LblWin: BLACK WON!",
			"> click BtnWinMenu", "destroyBanner()", "scene: GameMainMenu", "destroyBanner()");
	}

	[Fact]
	public void J21_PostSignsInAndPostsTheBoard()
	{
		Game g = new Game();
		string o = g.Run(Mate + "click BtnPostVK; show; wait 1; show; click BtnWinMenu; show");
		// Single fails if zero or several lines start with "png file: ". Substring(10) drops that
		// ten-character prefix and leaves the path.
		string jpg = o.Split('\n').Single(l => l.StartsWith("png file: ")).Substring(10);	// the board's picture
		Assert.StartsWith(Path.Combine(g.data, "Img"), jpg);
		// The path printed before must be exactly the one passed to postToWall, and the thinking
		// label must appear between login and the token.
		InOrder(o, "> click BtnPostVK", "login()", "label AnimR: thinking...",
			"onReceiveNewToken", "postToWall(" + jpg + ", YOUR_VK_PHOTO_ID, Games completed.\nBlack won!", "onVkShareComplete",
			"> show", "> click BtnWinMenu", "scene: GameMainMenu");
		string after = o.Substring(o.IndexOf("> wait 1"));
		// Nothing printed after the first wait may mention AnimR, so the thinking label is gone by
		// the next show.
		Assert.DoesNotContain("AnimR", after);
		Assert.Equal("disabled", Game.Shown(o, "button", "BtnVK"));	// signed in
	}

	[Fact]
	public void J21_RefusalEndsTheFlow_MenuButtonSignsIn()
	{
		string o = new Game().Run(Mate + "click BtnPostVK; send VKAndroidManager onAccessDenied x; wait 1; show; "
			+ "click BtnWinMenu; show; click BtnVK; wait 1; click BtnVK; show");
		Assert.DoesNotContain("postToWall", o);
		// Substring takes a start and a length, so the length is the distance from the wait to the
		// menu click. That window holds the show that follows the refusal.
		string shown = o.Substring(o.IndexOf("> wait 1"), o.IndexOf("> click BtnWinMenu") - o.IndexOf("> wait 1"));
		Assert.DoesNotContain("AnimR", shown);
		// After the refusal the menu's VK button is still enabled. Clicking it starts a sign-in,
		// and once the token arrives the last show reports the button disabled.
		InOrder(o, "onAccessDenied: x", "> click BtnWinMenu", "scene: GameMainMenu", "button BtnVK: enabled",
			"> click BtnVK", "login()", "onReceiveNewToken", "> click BtnVK", "button BtnVK: disabled");
	}

	[Fact]
	public void J22_TestScreen()
	{
		Game g = new Game();
		// The second argument is passed on to the app, which opens in the TestVK scene, as the
		// first expected line shows.
		string o = g.Run("click BtnLogin; wait 1; click BtnPost; click BtnLogout; "
			+ "click BtnShowBanner; click BtnHideBanner; click BtnDestroyBanner; click BtnInterstitial", "TestVK");
		// Single requires that the post on this screen leaves exactly one JPEG in the Settings
		// folder.
		string jpg = Directory.GetFiles(Path.Combine(g.data, "Settings"), "*.jpg").Single();
		InOrder(o, "scene: TestVK", "login()", "onReceiveNewToken",
			"postToWall(" + jpg + ", photo100000000_200000000", "onVkShareComplete", "logout()",
			"showBanner(", "onAdFailedToLoadBanner: 2", "hideBanner(true)", "destroyBanner()",
			"requestInterstitalAd(", "onAdFailedToLoadInterstitial: 2");
		byte[] b = File.ReadAllBytes(jpg);
		// Finds the first 0xFF 0xC0 pair, the JPEG baseline start-of-frame marker. The range bound
		// b.Length - 9 keeps sof + 8 inside the array.
		int sof = Enumerable.Range(0, b.Length - 9).First(i => b[i] == 0xFF && b[i + 1] == 0xC0);
		// The marker is followed by a two-byte length and a one-byte precision, so the big-endian
		// height sits at offsets 5 and 6 and the width at 7 and 8.
		Assert.Equal(200, b[sof + 5] << 8 | b[sof + 6]);	// height
		Assert.Equal(200, b[sof + 7] << 8 | b[sof + 8]);	// width
	}
}
