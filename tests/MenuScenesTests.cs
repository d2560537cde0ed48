using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start of the game: start screen, resolution and language setup, minigame selection.
/// </summary>
public class MenuScenesTests : IDisposable
{
	// A process's first start with the resolution already chosen, unless a test says otherwise.
	public MenuScenesTests()
	{
		NewRun(true);
	}

	public void Dispose()
	{
		Engine.SetDisplay(1920, 1080);
		TestSupport.SetField(typeof(MyAudioSettings), "areSettingsLoaded", false);
	}

	static void NewRun(bool resolutionSet)
	{
		TestSupport.SetField(typeof(GUIStartScreen), "hasImportedPrefs", false);
		TestSupport.SetField(typeof(GUIStartScreen), "hasSaidHi", false);
		TestSupport.SetField(typeof(GUIStartScreen), "hasAlreadySetResolution", resolutionSet);
		TestSupport.SetField(typeof(MyAudioSettings), "areSettingsLoaded", false);
	}

	/// <summary>A new process on the same data folder: engine emptied, PlayerPrefs reread, the scene loaded.</summary>
	static void Restart(bool resolutionSet, string scene = "StartScreen")
	{
		Engine.Reset();
		Engine.DataFolder = Engine.DataFolder;
		NewRun(resolutionSet);
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	static void AwaitScene(string scene)
	{
		Engine.RunFor(1.2f);
		Assert.Equal(scene, Application.loadedLevelName);
		Engine.Frame();
	}

	static string[] Captions()
	{
		return Engine.LastGUI.Where(r => r.kind == "Label" && r.style == "LABEL_CENTERED" && !string.IsNullOrEmpty(r.text) && r.text != "Remove ads").Select(r => r.text).ToArray();
	}

	static void ClickDot(int n)
	{
		var dot = Engine.LastGUI.Where(r => r.style == "BTN_INVISIBLE").ElementAt(n);
		PlayerInput.Click(dot.rect.center.x, dot.rect.center.y);
		Engine.Frame();
	}

	static int DotInFocus()
	{
		return Engine.LastGUI.Where(r => r.kind == "Texture" && r.texture.StartsWith("texDot")).ToList().FindIndex(r => r.texture == "texDotCurrent");
	}

	[Fact]
	public void FirstDesktopStartSetsTheResolution()
	{
		NewRun(false);
		TestSupport.Start("StartScreen");
		AwaitScene("ResolutionSetup");
		Assert.Equal(new[] { "480x320 ", "600x400 ", "768x512 ", "960x640 ", "1200x800 ", "1536x1024 ", "Fullscreen" }, Captions());
		TestSupport.ClickGUI("768x512");
		AwaitScene("StartScreen");
		Assert.Equal(new Rect(264, 200, 240, 120), TestSupport.FindGUI("BTN_PLAY").rect);
		Engine.RunFor(1.2f);
		Assert.Equal("StartScreen", Application.loadedLevelName);

		Engine.LoadScene("ResolutionSetup");
		Engine.Frame();
		ClickDot(1);
		TestSupport.ClickGUI("Fullscreen");
		AwaitScene("StartScreen");
		Assert.True(Screen.width == 1920 && Screen.height == 1080 && Screen.fullScreen);

		// Only sizes that fit the display are offered; when none does, the smallest still is.
		Engine.SetDisplay(800, 600);
		Engine.LoadScene("ResolutionSetup");
		Engine.Frame();
		Assert.Equal(new[] { "480x320 ", "600x400 ", "768x512 ", "Fullscreen" }, Captions());
		Engine.SetDisplay(400, 300);
		Engine.LoadScene("ResolutionSetup");
		Engine.Frame();
		Assert.Equal(new[] { "480x320 ", "Fullscreen" }, Captions());
	}

	[Fact]
	public void FirstStartBranches()
	{
		// Not on a desktop: no resolution step.
		NewRun(false);
		TestSupport.Start("StartScreen", RuntimePlatform.Android);
		Engine.RunFor(1.2f);
		Assert.Equal("StartScreen", Application.loadedLevelName);

		// A stored language the font cannot draw: language first, resolution on a later start.
		TestSupport.Start(null);
		PlayerPrefs.SetString("language", "JA");
		Restart(false);
		AwaitScene("LanguageSetup");
		Restart(false);
		AwaitScene("ResolutionSetup");
	}

	[Fact]
	public void StartScreenLeadsToTheMinigames()
	{
		TestSupport.Start("StartScreen");
		Assert.Contains(Engine.LastGUI, r => r.texture == "texLogo");
		foreach (var part in new[] { "Memory Training", "BTN_PLAY", "Play", "BTN_LANGUAGE", "English", "BTN_SOUND_ON", "BTN_MUSIC_ON", "More games", "BTN_CLOSE" }) {
			Assert.True(TestSupport.FindGUI(part) != null, part);
		}
		TestSupport.ClickGUI("BTN_PLAY");
		AwaitScene("MinigamesSelection");
		Assert.Equal(new[] { "Memory", "Schulte table" }, Captions());

		ClickDot(3);
		Assert.Equal(3, DotInFocus());
		PlayerInput.Drag(400, 320, 800, 320);
		Engine.Frame();
		Assert.Equal(2, DotInFocus());
		// Released on the button it was pressed on, but at the end of a drag: nothing loads.
		PlayerInput.Drag(480, 320, 520, 320);
		Engine.RunFor(1.2f);
		Assert.Equal("MinigamesSelection", Application.loadedLevelName);
		TestSupport.ClickGUI("Correction task");
		// Escape while the minigame loads starts no second load.
		PlayerInput.Key(KeyCode.Escape);
		AwaitScene("GameCorrectionTask");

		// Back in the menu the last button is in focus again; exit and Escape lead to the start.
		Engine.LoadScene("MinigamesSelection");
		Engine.Frame();
		Assert.Equal(2, DotInFocus());
		TestSupport.ClickGUI("BTN_CLOSE");
		AwaitScene("StartScreen");
		Engine.LoadScene("MinigamesSelection");
		Engine.Frame();
		PlayerInput.Key(KeyCode.Escape);
		AwaitScene("StartScreen");
	}

	[Fact]
	public void TogglesAreKeptAndExitBacksThemUp()
	{
		TestSupport.Start("StartScreen");
		var music = UnityEngine.Object.FindObjectOfType<PersistentMusicPlayer>().GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		TestSupport.ClickGUI("BTN_SOUND_ON");
		TestSupport.ClickGUI("BTN_MUSIC_ON");
		Engine.Frame();
		Assert.False(music.isPlaying);

		Restart(true);
		music = UnityEngine.Object.FindObjectOfType<PersistentMusicPlayer>().GetComponent<AudioSource>();
		Assert.False(music.isPlaying);
		Assert.NotNull(TestSupport.FindGUI("BTN_SOUND_OFF"));
		TestSupport.ClickGUI("BTN_MUSIC_OFF");
		Assert.True(music.isPlaying);
		Engine.Frame();
		TestSupport.ClickGUI("BTN_CLOSE");
		Assert.True(Engine.QuitRequested);
		Assert.True(File.Exists(Path.Combine(Engine.DataFolder, "persistent", "prefs_backup.xml")));

		// Prefs lost: the backup brings them back once a process, not over later changes.
		File.Delete(Path.Combine(Engine.DataFolder, "playerprefs.txt"));
		Restart(true);
		TestSupport.ClickGUI("BTN_SOUND_OFF");
		Engine.LoadScene("StartScreen");
		Engine.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		PlayerInput.Key(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void LanguageSetupSwitchesTheTexts()
	{
		TestSupport.Start("StartScreen");
		TestSupport.ClickGUI("BTN_LANGUAGE");
		AwaitScene("LanguageSetup");
		Assert.Equal(new[] { "English", "Русский", "日本語" }, Captions());
		ClickDot(1);
		Assert.InRange(TestSupport.FindGUI("日本語").rect.center.x, 0, Screen.width);
		PlayerInput.Drag(300, 300, 800, 300);
		Engine.Frame();
		Assert.Equal(0, DotInFocus());
		// The end of a drag on a language button switches nothing.
		var russian = TestSupport.FindGUI("Русский").rect.center;
		PlayerInput.Drag(russian.x, russian.y, russian.x + 40, russian.y);
		Engine.RunFor(1.2f);
		Assert.Equal("LanguageSetup", Application.loadedLevelName);
		TestSupport.ClickGUI("Русский");
		// Escape while the start screen loads loads it no second time.
		PlayerInput.Key(KeyCode.Escape);
		AwaitScene("StartScreen");
		Engine.RunFor(1.2f);
		Assert.Equal(2, TestSupport.CountPrinted("Scene loaded: StartScreen"));
		Assert.NotNull(TestSupport.FindGUI("Играть"));
		Assert.NotNull(TestSupport.FindGUI("Русский"));
	}

	[Fact]
	public void FifthStartShowsTheSurvey()
	{
		TestSupport.Start(null);
		for (int n = 1; n <= 4; n++) {
			Engine.LoadScene("StartScreen");
			Engine.Frame();
		}
		Assert.Null(TestSupport.FindGUI("Do you like this game?"));
		Engine.LoadScene("StartScreen");
		Engine.Frame();
		Engine.Frame();
		Assert.NotNull(TestSupport.FindGUI("Do you like this game?"));
		Assert.Null(TestSupport.FindGUI("BTN_PLAY"));
		TestSupport.ClickGUI("BTN_CLOSE");
		Engine.LoadScene("StartScreen");
		Engine.Frame();
		Assert.Null(TestSupport.FindGUI("Do you like this game?"));
		Assert.NotNull(TestSupport.FindGUI("BTN_PLAY"));
	}
}
