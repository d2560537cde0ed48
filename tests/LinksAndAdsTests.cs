/*
 * Checks where the start screen's links come from, how banner and interstitial ads are set up and
 * rationed, and how the parental gate guards links, with a served config, an unreachable one and
 * different platforms. Results are read from the engine transcript and the last GUI records.
 * Dispose puts back the static state tests change: config URL, gate flag, display density and the
 * audio settings flag.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LinksAndAdsTests : System.IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so this runs after
	/// every test.
	/// </summary>
	public void Dispose()
	{
		ConfigServer.ResetConfig(ConfigLoader.CONFIG_WEBSITE);
		ParentalGate.IS_ENABLED = !GameVersion.DEMO;
		Engine.DisplayDensity = 1;
		TestSupport.SetField(typeof(MyAudioSettings), "areSettingsLoaded", false);
	}

	/// <summary>
	/// The start screen of a process whose resolution is set, with the remote config at configUrl;
	/// launch 5 shows the survey.
	/// </summary>
	static void StartScreen(string configUrl, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, int launch = 1)
	{
		TestSupport.Start(null, platform);
		// The config URL is set before the scene loads, so the start screen picks it up.
		ConfigServer.ResetConfig(configUrl);
		TestSupport.SetField(typeof(GUIStartScreen), "hasAlreadySetResolution", true);
		TestSupport.SetField(typeof(MyAudioSettings), "areSettingsLoaded", false);
		PlayerPrefs.SetInt("USER_SATISFACTION_SURVEY_NUM_LAUNCHED", launch);
		Engine.LoadScene("StartScreen");
		// A short run lets the start screen draw and load its config.
		Engine.RunFor(0.2f);
	}

	/// <summary>Taps what shows the part, then a frame so the screen shows the result.</summary>
	static void Tap(string part)
	{
		TestSupport.ClickGUI(part);
		// The frame lets the GUI records show what the click changed.
		Engine.Frame();
	}

	[Fact]
	public void LinksComeFromTheRemoteConfigOrTheBuiltInOnes()
	{
		using (var server = new ConfigServer()) {
			Engine.DisplayDensity = 2;
			StartScreen(server.url, launch: 5);
			Tap("No");
			Tap("More games");
			Tap("Remove ads");
			// "No" on the survey, "More games" and "Remove ads" all open the served link, hence 3.
			Assert.Equal(3, TestSupport.CountPrinted("Open URL: https://games.example.org/home"));
			// Off Android the density is 1 and no interstitial is preloaded.
			Assert.True(TestSupport.Printed("Ads: banner example-banner-0001 created, 640x100 at Top"));
			Assert.False(TestSupport.Printed("Ads: interstitial"));
		}

		// An unreachable URL logs an error and the built-in links are used instead.
		StartScreen(ConfigServer.ClosedUrl(), launch: 5);
		Assert.True(TestSupport.Printed("ERROR: Error .."));
		Tap("Yes");
		Tap("More games");
		Assert.Equal(2, TestSupport.CountPrinted("Open URL: https://developer.example/home"));
		Assert.True(TestSupport.Printed("Ads: banner YOUR_ADMOB_BANNER_ID_ANDROID created"));
	}

	[Fact]
	public void AndroidTakesTheStoreBranches()
	{
		using (var server = new ConfigServer()) {
			Engine.DisplayDensity = 2;
			StartScreen(server.url, RuntimePlatform.Android, 5);
			Assert.True(TestSupport.Printed("Ads: banner example-banner-0001 created, 320x50 at Top"));
			Tap("No");
			Assert.True(TestSupport.Printed("Open URL: mailto:support%40games.example.org?subject=Memory%20Training&body="));
			// Substring(10) skips "Open URL: ", so the check covers only the link, which must have
			// no raw spaces.
			Assert.DoesNotContain(" ", Engine.Transcript.Last(line => line.Contains("mailto:")).Substring(10));
			Tap("More games");
			Assert.True(TestSupport.Printed("Open URL: market://search?q=pub:Example Games"));

			// The button's rect is taken before the language switch, and the click lands at that
			// position.
			var removeAds = TestSupport.FindGUI("Remove ads").rect;
			Language.SwitchLanguage("RU");
			WebLinks.RateGame();
			PlayerInput.Click(removeAds.center.x, removeAds.center.y);
			Assert.True(TestSupport.Printed("Open URL: market://details?id=com.example.memoryattentionlite&hl=ru"));
			Assert.True(TestSupport.Printed("Open URL: market://details?id=com.example.memoryattention&hl=ru"));
		}
	}

	[Fact]
	public void InterstitialIsShownAtMostOnceAMinuteWhenAMinigameIsLeft()
	{
		StartScreen(ConfigServer.ClosedUrl(), RuntimePlatform.Android);
		Assert.True(TestSupport.Printed("Ads: interstitial YOUR_ADMOB_INTERSTITIAL_ID_ANDROID load"));
		// The last interstitial is set 61 s back, so the first exit may show one and the second,
		// under a minute later, may not.
		TestSupport.SetField(typeof(InterstitialAds), "timestampLastInterstitialShown", Time.time - 61);
		for (int i = 0; i < 2; i++) {
			Engine.LoadScene("GameMemory");
			Engine.Frame();
			TestSupport.ClickGUI("BTN_CLOSE");
			Engine.RunFor(1.5f);
			Assert.Equal("MinigamesSelection", Application.loadedLevelName);
		}
		Assert.Equal(1, TestSupport.CountPrinted("Ads: interstitial YOUR_ADMOB_INTERSTITIAL_ID_ANDROID shown"));
		// A closed ad is replaced by a freshly loaded one.
		Assert.Equal(2, TestSupport.CountPrinted("Ads: interstitial YOUR_ADMOB_INTERSTITIAL_ID_ANDROID load"));
	}

	static string SumTask()
	{
		// Returns the first GUI text that contains an "N + M = ?" task.
		return Engine.LastGUI.Select(r => r.text == null ? null : Regex.Match(r.text, @"\d+ \+ \d+ = \?").Value).First(t => !string.IsNullOrEmpty(t));
	}

	static GUIRecord Reply(bool right)
	{
		var numbers = Regex.Matches(SumTask(), @"\d+");
		string sum = (int.Parse(numbers[0].Value) + int.Parse(numbers[1].Value)).ToString();
		// Picks a HEADER answer equal to the sum when right is true, or differing from it
		// otherwise.
		return Engine.LastGUI.First(r => r.style == "HEADER" && (r.text == sum) == right);
	}

	[Fact]
	public void ParentalGateAsksASumBeforeOpeningTheLink()
	{
		ParentalGate.IS_ENABLED = true;
		StartScreen(ConfigServer.ClosedUrl());
		UnityEngine.Random.InitState(3);
		Tap("More games");
		var replies = Engine.LastGUI.Where(r => r.style == "HEADER").Select(r => r.text).ToList();
		// The gate offers five distinct answers.
		Assert.Equal(5, replies.Distinct().Count());
		Assert.NotNull(Reply(true));
		string task = SumTask();

		var wrong = Reply(false).rect;
		PlayerInput.Click(wrong.center.x, wrong.center.y);
		Engine.Frame();
		Assert.True(TestSupport.Printed("audioWrongTap"));
		// A wrong answer brings a new task and opens nothing.
		Assert.NotEqual(task, SumTask());
		Assert.False(TestSupport.Printed("Open URL"));

		var right = Reply(true).rect;
		PlayerInput.Click(right.center.x, right.center.y);
		Assert.True(TestSupport.Printed("Open URL: https://developer.example/home"));
		Assert.False(ParentalGate.IsShown());

		Engine.Frame();
		// Closing the gate without answering opens no link, so the count stays at 1 and no quit is
		// requested.
		Tap("More games");
		Tap("BTN_CLOSE");
		Assert.False(ParentalGate.IsShown());
		Assert.Equal(1, TestSupport.CountPrinted("Open URL"));
		Assert.False(Engine.QuitRequested);
	}
}
