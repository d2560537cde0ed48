/*
 * Runs the start menu. Awake resets GUI scale and popup state, imports backed-up prefs once per
 * process, and may start loading LanguageSetup or ResolutionSetup at once. Start lays out the
 * rects, keeps the screen awake and plays the greeting once. OnGUI then draws in a fixed priority:
 * a pending popup message, nothing while the parental gate or survey is up, load progress once a
 * load has begun, and otherwise the menu. Every menu button that starts a load assigns
 * loadingLevelProgress, so from the next OnGUI pass on only the progress display is drawn.
 * Quitting exports prefs first.
 */
using UnityEngine;

/// <summary>
/// The scene that can start the game.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GUIStartScreen : CheckedMonoBehaviour
{
	/// GUI control rects
	public Texture2D texLogo;
	/// <summary>
	/// Layout rects are filled once in Start from GUIUtils helpers; negative offsets, as in the
	/// bottom-row buttons, count from the right or bottom edge.
	/// </summary>
	private Rect rectExitBtn, rectTitle, rectTitleText, rectStartBtn, rectSoundBtn, rectMusicBtn, rectTest, rectCredits;
	private Rect rectCurLanguageButton, rectCurLanguageLabel;
	/// <summary>
	/// While non-null, OnGUI draws only this popup. Closing it clears the message and runs
	/// onPopupClosedCallback once.
	/// </summary>
	private string sPopupMessage;
	
	/// <summary>
	/// The loading level progress.
	/// </summary>
	private AsyncOperation loadingLevelProgress;

	/// <summary>
	/// Show the starting instructions only once.
	/// </summary>
	public LocalizedVoiceover voiceStartGame;
	/// <summary>
	/// These flags are static, so they keep their value across scene loads for the life of the
	/// process. Returning to the start screen neither imports prefs again nor greets again.
	/// </summary>
	private static bool hasImportedPrefs = false;
	private static bool hasSaidHi = false;

	private static bool hasAlreadySetResolution = false;
	
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake()
	{
		GUIScale.Reset();
		Popup.Reset();

		GUIUtils.AdjustFontSizesToGUIScale();
		WebLinks.Update(this);
		
		if (!hasImportedPrefs) {
			hasImportedPrefs = true;
			PlayerPrefsBackup.ImportPrefs();
		}
		
		// The flag is written as 1 before the support check. The LanguageSetup redirect can
		// therefore happen only on a launch where the flag was still 0, even if the language stays
		// unsupported afterwards.
		var hasSelectedLanguage = 0 != PlayerPrefs.GetInt("has_set_language", 0);
		if (!hasSelectedLanguage) {
			PlayerPrefs.SetInt("has_set_language", 1);
			if (!LanguageUtils.IsCurrentLanguageSafelySupported()) {
				loadingLevelProgress = Application.LoadLevelAsync("LanguageSetup");
				// This return skips the desktop resolution step. hasAlreadySetResolution stays
				// false, so a later Awake can still load ResolutionSetup.
				return;
			}
		}

		// on desktop players, change the screen resolution once
		if (Application.platform == RuntimePlatform.WindowsPlayer
		    || Application.platform == RuntimePlatform.OSXPlayer
		    || Application.platform == RuntimePlatform.LinuxPlayer)
		{
			if (!hasAlreadySetResolution) {
				hasAlreadySetResolution = true;
				loadingLevelProgress = Application.LoadLevelAsync("ResolutionSetup");
			}
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		rectExitBtn = GUIUtils.MakeRect(4, 4, 48, 48);
		
		rectTitle = GUIUtils.MakeRectCentered(-170, 40, 340, 170);
		rectTitleText = GUIUtils.MakeRectCentered(-170, 70, 340, 30);
		rectStartBtn = GUIUtils.MakeRectCentered(-75, 125, 150, 75);
		
		rectMusicBtn = GUIUtils.MakeRect(154, -52, 48, 48);
		rectSoundBtn = GUIUtils.MakeRect(206, -52, 48, 48);
		rectCurLanguageButton = GUIUtils.MakeRect(4, -52, 146, 48);
		// The label uses the same rect as the language button, so the language name is drawn on
		// the button's face.
		rectCurLanguageLabel = GUIUtils.MakeRect(4, -52, 146, 48);

		rectTest = GUIUtils.MakeRect(0, 64, 64, 64);
		rectCredits = GUIUtils.MakeRect(-180, -52, 48, 48);

		// Keeps the device display from dimming while the menu is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// play hi-voiceover once
		if (!hasSaidHi) {
			// RequireComponent on the class ensures this object has an AudioSource.
			voiceStartGame.Say(GetComponent<AudioSource>());
			hasSaidHi = true;
		}
		
		UserSatisfactionSurvey.ShowOnceOnFifthLaunch();
	}
	
	/// <summary>
	/// Raises the close pressed event.
	/// </summary>
	void OnClosePressed()
	{
		// Prefs are exported before Application.Quit, so the backup holds the current settings.
		PlayerPrefsBackup.ExportPrefs();
		Application.Quit();
	}
	
	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI()
	{
		// Set at the top of every pass so that all controls drawn below use the shared skin copy.
		GUI.skin = Assets.Instance.guiSkin;
		
		var audioSrc = GetComponent<AudioSource>();
		
		// The early returns give the branches their priority. A popup message hides everything
		// else, including the exit button and load progress.
		if (null != sPopupMessage) {
			Popup.Draw(sPopupMessage, audioSrc, delegate () {
				sPopupMessage = null;
				if ( null != onPopupClosedCallback ) {
					onPopupClosedCallback();
					onPopupClosedCallback = null;
				}
			} );
			return;
		}

		// Nothing is drawn while the parental gate or the survey is shown.
		if (ParentalGate.IsShown() || UserSatisfactionSurvey.IsShown()) {
			return;
		}

		// After any load has begun, only the progress display is drawn, so no button can start a
		// second load.
		if (null != loadingLevelProgress) {
			Popup.DrawLoadingLevelProgress(loadingLevelProgress);
			return;
		}
		
		DrawBasicStartScreen();

		if ( !GameVersion.RELEASE ) {
			// Debug label showing the screen size and GUI scale, drawn only when
			// GameVersion.RELEASE is false.
			GUIUtils.DrawLabel(GUIUtils.MakeRect(50, 0, 220, 20), string.Format("{0}x{1}, GUI Scale: {2}", Screen.width, Screen.height, GUIScale.Scale));
		}
		
		// Exit button
		if (RuntimePlatform.IPhonePlayer != Application.platform && GUIUtils.DrawButton(rectExitBtn, null, CustomStyle.BTN_CLOSE)) {
			AudioUtils.PlaySound(audioSrc, Assets.Instance.audioButtonPress);
			OnClosePressed();
			return;
		}

	}

	private delegate void OnPopupClosed();
	/// <summary>
	/// Set to run after the popup message closes, and cleared once it has run.
	/// </summary>
	private OnPopupClosed onPopupClosedCallback;

	void DrawBasicStartScreen()
	{
		var audioSrc = GetComponent<AudioSource>();

		GUI.DrawTexture(rectTitle, texLogo);

		GUIUtils.DrawHeaderWhite(rectTitleText, LanguageUtils.Get("STR_GAME_TITLE"));

		DrawStartButton();

		// SHOW GAMES BUTTON
		WebLinks.DrawMoreGamesButton();
		
		DrawCurLanguageButton();

		// Sound button
		DrawToggleSoundButton();
		
		// Music button
		DrawToggleMusicButton();
		
		if ( !GameVersion.RELEASE) {
			// The test button exists only when GameVersion.RELEASE is false, and it loads the
			// "Testing" scene.
			if (GUI.Button(rectTest, string.Empty)) {
				AudioUtils.PlaySound(audioSrc, Assets.Instance.audioButtonPress);
				loadingLevelProgress = Application.LoadLevelAsync("Testing");
			}
			GUIUtils.DrawLabelCentered(rectTest, "Test");
		}
	}

	private void DrawStartButton()
	{
		var audioSrc = GetComponent<AudioSource>();
		if (GUIUtils.DrawButton(rectStartBtn, null, CustomStyle.BTN_PLAY)) {
			AudioUtils.PlaySound(audioSrc, Assets.Instance.audioButtonPress);

			loadingLevelProgress = Application.LoadLevelAsync("MinigamesSelection");
		}
		// The caption is drawn after the button so it sits on top of it.
		GUIUtils.DrawHeaderWhite(rectStartBtn, LanguageUtils.Get("STR_PLAY"));
	}
	
	private void DrawToggleSoundButton()
	{
		var audioSrc = GetComponent<AudioSource>();
		// The style follows the current state, and each press flips IsSoundOn. The click sound
		// plays only on the path that turns sound on, after the flag is set. Turning sound off
		// plays nothing.
		if (GUIUtils.DrawButton(rectSoundBtn, null, MyAudioSettings.IsSoundOn ? CustomStyle.BTN_SOUND_ON : CustomStyle.BTN_SOUND_OFF)) {
			
			if (!MyAudioSettings.IsSoundOn) {
				// Turn SOUND on:
				MyAudioSettings.IsSoundOn = true;
				AudioUtils.PlaySound(audioSrc, Assets.Instance.audioButtonPress);
			}
			else {
				MyAudioSettings.IsSoundOn = false;
			}
		}
	}
	
	private void DrawToggleMusicButton()
	{
		if (GUIUtils.DrawButton(rectMusicBtn, null, MyAudioSettings.IsMusicOn ? CustomStyle.BTN_MUSIC_ON : CustomStyle.BTN_MUSIC_OFF)) {
			// The click plays in both branches, before the music flag changes. The persistent
			// player is then resumed or paused to match the new flag.
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);

			if (!MyAudioSettings.IsMusicOn) {
				// Turn MUSIC on:
				MyAudioSettings.IsMusicOn = true;
				PersistentMusicPlayer.Resume();
			}
			else {
				MyAudioSettings.IsMusicOn = false;
				PersistentMusicPlayer.Pause();
			}
		}
	}

	private void DrawCurLanguageButton()
	{
		if (GUIUtils.DrawButton(rectCurLanguageButton, string.Empty, CustomStyle.BTN_LANGUAGE)) {
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			loadingLevelProgress = Application.LoadLevelAsync("LanguageSetup");
		}
		// Shows the current language's own name for itself, centred on the button.
		var curLanguageName = LanguageUtils.GetCurLanguageIndigenousName();
		GUIUtils.DrawLabelCentered(rectCurLanguageLabel, curLanguageName);
	}
	
	/// <summary>
	/// Handles the back key.
	/// </summary>
	void Update()
	{
		// Escape, which is also the Android back key, quits through OnClosePressed from any state,
		// even while a popup or a load is showing.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnClosePressed();
			return;
		}
	}
}
