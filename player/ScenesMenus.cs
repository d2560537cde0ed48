// The menu scenes: the start screen (with the persistent music player, ads, background and
// screenshots maker), language setup, resolution setup and the minigames selection.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// These are made once in RegisterMenus and reused by every build of the menu scenes, so
	/// reloading a scene makes no new textures or clips.
	/// </summary>
	static Texture2D texLogo;
	static Texture2D[] texBgTiles;
	static AudioClip audioMenuMusic;
	static AudioClip[] voiceStartGameClips;

	static void RegisterMenus()
	{
		// Assets shared by every load of the scenes, as the editor's asset files are.
		texLogo = MakeTexture("texLogo");
		texBgTiles = new Texture2D[] { MakeTexture("texBgLeft"), MakeTexture("texBgRight") };
		audioMenuMusic = new AudioClip("audioMenuMusic");
		// The order is English, Russian, Japanese, and BuildStartScreen reads the clips by index
		// 0, 1 and 2 in that order.
		voiceStartGameClips = new AudioClip[] { new AudioClip("voiceStartGame_EN"), new AudioClip("voiceStartGame_RU"), new AudioClip("voiceStartGame_JA") };
		Engine.RegisterScene("StartScreen", BuildStartScreen);
		Engine.RegisterScene("LanguageSetup", BuildLanguageSetup);
		Engine.RegisterScene("ResolutionSetup", BuildResolutionSetup);
		Engine.RegisterScene("MinigamesSelection", BuildMinigamesSelection);
	}

	/// <summary>
	/// A menu scene's camera object: Camera at z -10 and AudioSource.
	/// </summary>
	static GameObject MakeMenuCamera()
	{
		// Same position as a game camera, but without TouchScreen or a game component.
		var camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		return camera;
	}

	static void BuildStartScreen()
	{
		var camera = MakeMenuCamera();
		var voice = camera.AddComponent<LocalizedVoiceover>();
		voice.EN = voiceStartGameClips[0];
		voice.RU = voiceStartGameClips[1];
		voice.JA = voiceStartGameClips[2];
		var startScreen = camera.AddComponent<GUIStartScreen>();
		startScreen.texLogo = texLogo;
		startScreen.voiceStartGame = voice;

		// The menu music plays from its own looping AudioSource on a separate object, not from the
		// camera's source.
		var music = new GameObject("PersistentMusicPlayer");
		var musicSource = music.AddComponent<AudioSource>();
		musicSource.clip = audioMenuMusic;
		musicSource.loop = true;
		music.AddComponent<PersistentMusicPlayer>();

		// Each of these four objects is created anew on every load of the start screen, and none
		// is kept in a field here.
		new GameObject("BannerAds").AddComponent<BannerAds>();
		new GameObject("InterstitialAds").AddComponent<InterstitialAds>();
		new GameObject("Background").AddComponent<TiledAutoscaledBg>().texBgTiles = texBgTiles;
		new GameObject("ScreenshotsMaker").AddComponent<ScreenshotsMaker>();
	}

	static void BuildLanguageSetup()
	{
		var menu = MakeMenuCamera().AddComponent<GUILanguageSetup>();
		// One button per row and two rows per page, in a base area of 230 by 120. Resolution setup
		// below fits four rows in 230 by 200.
		menu.buttonRowsPerPage = 2;
		menu.buttonColumnsPerPage = 1;
		menu.baseDisplayAreaWidth = 230;
		menu.baseDisplayAreaHeight = 120;
	}

	static void BuildResolutionSetup()
	{
		var menu = MakeMenuCamera().AddComponent<GUIResolutionSetup>();
		menu.buttonRowsPerPage = 4;
		menu.buttonColumnsPerPage = 1;
		menu.baseDisplayAreaWidth = 230;
		menu.baseDisplayAreaHeight = 200;
	}

	static void BuildMinigamesSelection()
	{
		var menu = MakeMenuCamera().AddComponent<GUIMinigamesSelection>();
		// Each minigame button is 200 by 180.
		menu.buttonWidth = 200;
		menu.buttonHeight = 180;
	}
}
