/*
 * Base for tap-driven minigame scenes. Subclasses supply StartNewRound, AreVictoryConditionsMet
 * and OnObjectTapped, call OnNewRoundStarted when a round begins and CheckVictory after each
 * change. Start either shows an instructions popup, which holds back the first round until it
 * closes, or starts the round at once. OnGUI checks, in order, for overlays, a scene load, the
 * instructions and the explanation, and freezes the timer for each; only the plain board runs the
 * timer. A win sets isRoundWon, plays sound and particles, then either loads the next scene from
 * ScenesNavigation after 2 s or shows a Next button. A null next scene restarts the round in
 * place.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A base script for a touchable tk2d game implementing stages with instructions and touch detection.
/// </summary>
public abstract class Game : CheckedMonoBehaviour
{
	public bool showFrameAroundScene = false;
	public bool showInstructionPopupAtStart = false;
	/// <summary>
	/// Set by OnRoundWon. Cleared in Start and when LoadNextScene restarts the round in place.
	/// </summary>
	protected bool isRoundWon = false;

	protected bool isShowingInstructionsAtStart = false;
	protected bool isShowingGameExplanation = false;
	protected Rect rectBtnNext, rectBtnBack, rectInstructions, rectInstructionsBg, rectExit, rectBtnQ;
	[CanBeEmpty]
	[CanBeNull]
	public string instructions;
	
	[CanBeEmpty]
	[CanBeNull]
	public string explanationGamePurpose;
	
	[CanBeEmpty]
	[CanBeNull]
	public string explanationTip;
	
	private string gameExplanation;

	/// <summary>
	/// The level progress.
	/// </summary>
	private AsyncOperation loadingLevelProgress;

	protected TimerDisplay timerDisplay;

	/// <summary>
	/// Measures how long does a player spend in this game, in seconds.
	/// </summary>
	private float timestampAtGameCreated;
	
	[CanBeNull]
	public LocalizedVoiceover voiceInstructions;

	/// HACK so that we can disambiguate global clicks from GUI clicks.
	/// Will reset on every LateUpdate().
	public static bool wasClickOnGUI = false;

	public event System.Action OnNewRoundStartedEvent;
	
	public void LateUpdate()
	{
		// Unity runs OnGUI after LateUpdate. A flag set by a GUI button in OnGUI therefore stays
		// visible through the next frame's Update and is cleared here at that frame's end.
		wasClickOnGUI = false;
	}

	protected override void OnAwake()
	{
		timestampAtGameCreated = Time.time;

		// tablet demo only
		if (GameVersion.DEMO && GameVersion.SHOW_AD_BANNER_IN_DEMO) {
			// Worked numbers: half-height 1.2 with the camera raised 0.2 keeps the bottom edge at
			// 0.2 − 1.2 = −1, the same as the normal 1.0 setup, while the top edge moves from 1 to
			// 1.4.
			GetComponent<Camera>().orthographicSize = 1.2f;
			GetComponent<Camera>().transform.position = new Vector3(0, 0.2f, GetComponent<Camera>().transform.position.z);
		} else {
			GetComponent<Camera>().orthographicSize = 1f;
			GetComponent<Camera>().transform.position = new Vector3(0, 0, GetComponent<Camera>().transform.position.z);
		}

		base.OnAwake();
		
		// OnGUI and the subclasses call timerDisplay without null checks, so this instance must
		// exist before they run.
		timerDisplay = ((GameObject)Instantiate(Assets.Instance.prefabTimerDisplay.gameObject, Vector3.zero, Quaternion.identity)).GetComponent<TimerDisplay>();
	}

	void OnDestroy()
	{
		long timeSpentSeconds = (long)(Time.time - timestampAtGameCreated);
	}

	/// <summary>
	/// Determines whether this instance is interactable.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is interactable; otherwise, <c>false</c>.
	/// </returns>
	public virtual bool IsInteractable()
	{
		// Example: if a round is won, or either popup is open, this is false, and
		// WaitForSecondsAndPauseIfNonInteractable keeps waiting.
		return !isRoundWon && !isShowingInstructionsAtStart && !isShowingGameExplanation;
	}

	/// <summary>
	/// Waits the seconds, then keeps waiting while the game is not interactable.
	/// </summary>
	/// <returns>
	/// The seconds.
	/// </returns>
	protected IEnumerator WaitForSecondsAndPauseIfNonInteractable(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// After the first wait, this polls once per second, so resuming can lag by up to a second
		// after the game becomes interactable again.
		while (!IsInteractable()) {
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start()
	{
		if (showFrameAroundScene) {
			// The frame is placed 2 units beyond the camera's z and 0.2 up.
			Instantiate(Assets.Instance.prefabSceneFrame, new Vector3(0f, 0.2f, GetComponent<Camera>().transform.position.z + 2f), Quaternion.identity);
		}

		rectBtnNext = GUIUtils.MakeRect(-52f, -52, 48, 48);
		rectBtnBack = GUIUtils.MakeRect(4f, -52, 48, 48);
		
		// Example at scale 1 on a 1024×768 screen: text spans x 72 to 952, y 718 to 763. The
		// background spans x 56 to 966, y 708 to 764, so it frames the text on every side.
		rectInstructions = new Rect(72f * GUIScale.Scale, Screen.height - 50f * GUIScale.Scale, Screen.width - 144f * GUIScale.Scale, 45f * GUIScale.Scale);
		rectInstructionsBg = new Rect(56f * GUIScale.Scale, Screen.height - 60f * GUIScale.Scale, Screen.width - 114f * GUIScale.Scale, 56f * GUIScale.Scale);
		
		rectExit = GUIUtils.MakeRect(4f, 4f, 48f, 48f);

		// In demo builds the question button sits 50 units lower.
		rectBtnQ = GUIUtils.MakeRect(-52f, GameVersion.DEMO ? 54 : 4, 48f, 48f);

		isRoundWon = false;

		// The popup is used only when the flag is set and the instructions key is non-empty.
		// Otherwise the first round and its sound start now.
		if (showInstructionPopupAtStart && !string.IsNullOrEmpty(instructions)) {
			isShowingInstructionsAtStart = true;
		}
		else {
			StartNewRound();
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioNewRound);
		}
		
		// Built here because OnGUI shows the question button only when this text is non-empty.
		BuildExplanationText();
		
		if(null != voiceInstructions) {
			voiceInstructions.Say(GetComponent<AudioSource>());
		}
	}
	
	private void BuildExplanationText()
	{
		gameExplanation = string.Empty;
		
		if(!string.IsNullOrEmpty(explanationGamePurpose)) {
			// The fields hold localization keys. Purpose comes first, then a blank line, then the
			// tip. With only a tip there is no leading blank line.
			gameExplanation += LanguageUtils.Get(explanationGamePurpose);
			gameExplanation += "\n\n";
		}
		if(!string.IsNullOrEmpty(explanationTip)) {
			gameExplanation += LanguageUtils.Get(explanationTip);
		}
	}

	protected abstract void StartNewRound();

	protected virtual void DrawInstructionsAtStart()
	{
		Popup.Draw(LanguageUtils.Get(instructions), GetComponent<AudioSource>(), delegate() {
			// Closing the popup does not clear the flag directly; the coroutine clears it and
			// starts the round.
			StartCoroutine(CloseInstructionsDialogAfterDelay());
		});
	}
	
	private IEnumerator CloseInstructionsDialogAfterDelay()
	{
		// For 0.1 s after closing, the flag stays set, so IsInteractable is still false, and only
		// after that does the first round start.
		yield return new WaitForSeconds(0.1f);
		isShowingInstructionsAtStart = false;
		
		StartNewRound();
		AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioNewRound);
	}

	protected void OnNewRoundStarted()
	{
		// The event is null when it has no subscribers.
		if (null != OnNewRoundStartedEvent) {
			OnNewRoundStartedEvent();
		}
	}
	
	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI()
	{
		GUI.skin = Assets.Instance.guiSkin;

		// The timer is frozen first and unfrozen only once every early return has been passed, so
		// it runs only while the board itself is shown.
		timerDisplay.FreezeTimer();
		
		if (ParentalGate.IsShown() || UserSatisfactionSurvey.IsShown()) {
			return;
		}

		if (null != loadingLevelProgress) {
			Popup.DrawLoadingLevelProgress(loadingLevelProgress);
			return;
		}
		
		if (isShowingInstructionsAtStart) {
			DrawInstructionsAtStart();
			return;
		}
		
		if (isShowingGameExplanation) {
			DrawGameExplanation();
			return;
		}

		// Next button
		timerDisplay.UnfreezeTimer();
		if (isRoundWon) {
			// With auto-switch on, which is the default, no Next button appears and
			// LoadNextSceneAfterDelay moves on.
			if (!AUTO_SWITCH_TO_NEXT_SCENE_ON_VICTORY) {
				DrawNextButton();
			}
		} else {
			DrawInstructions();
		}

		// Exit button
		if (GUIUtils.DrawButton(rectExit, string.Empty, CustomStyle.BTN_CLOSE)) {
			Game.wasClickOnGUI = true;
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			OnClosePressed();
		}
		
		// Show "Q"
		if (!string.IsNullOrEmpty(gameExplanation) && GUIUtils.DrawButton(rectBtnQ, string.Empty, CustomStyle.BTN_Q)) {
			Game.wasClickOnGUI = true;
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			isShowingGameExplanation = true;
		}

		// Subclass drawing happens only in the normal, unblocked state.
		DrawCustomGameGUI();
	}

	protected virtual void DrawCustomGameGUI()
	{}
	
	private void DrawNextButton()
	{
		if (GUIUtils.DrawButton(rectBtnNext, null, CustomStyle.BTN_NEXT)) {
			Game.wasClickOnGUI = true;
			LoadNextScene();
		}
	}

	private void LoadNextScene()
	{
		string nextScene = ScenesNavigation.GetNextSceneForScene(Application.loadedLevelName);
		if(nextScene != null) {
			// Once set, OnGUI shows only the progress display, and Update ignores Escape.
			loadingLevelProgress = Application.LoadLevelAsync(nextScene);
		} else {
			// isRoundWon is cleared before the restart so that IsInteractable becomes true again.
			isRoundWon = false;
			StartNewRound();
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioNewRound);
		}
	}

	/// <summary>
	/// Static, so the setting applies to every game scene.
	/// </summary>
	public static bool AUTO_SWITCH_TO_NEXT_SCENE_ON_VICTORY = true;

	private void DrawInstructions()
	{
		if (!string.IsNullOrEmpty(instructions)) {
			GUI.DrawTexture(rectInstructionsBg, Assets.Instance.texSpeechBg);
			GUIUtils.DrawLabel(rectInstructions, LanguageUtils.Get(instructions));
		}
	}

	private void DrawGameExplanation()
	{
		if(!string.IsNullOrEmpty(gameExplanation)) {
			Popup.Draw(gameExplanation, GetComponent<AudioSource>(), delegate() {
				StartCoroutine(CloseGameExplanationAfterDelay());
			});
		}
	}
	
	private IEnumerator CloseGameExplanationAfterDelay()
	{
		yield return new WaitForSeconds(0.1f);
		isShowingGameExplanation = false;
	}

	/// <summary>
	/// Check if the victory conditions are met.
	/// </summary>
	protected void CheckVictory()
	{
		// Subclasses call this after each state change that could complete the round.
		if (AreVictoryConditionsMet()) {
			OnRoundWon();
		}
	}
	
	protected virtual void OnRoundWon()
	{
		isRoundWon = true;
		AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioVictory);
		Assets.Instance.voiceVictory.Say(GetComponent<AudioSource>());
		PlayGameWonParticleEffect();
		
		if(AUTO_SWITCH_TO_NEXT_SCENE_ON_VICTORY) {
			StartCoroutine(LoadNextSceneAfterDelay());
		}
	}

	private IEnumerator LoadNextSceneAfterDelay()
	{
		yield return new WaitForSeconds(2);
		LoadNextScene();
	}

	protected abstract bool AreVictoryConditionsMet();
	
	public abstract void OnObjectTapped(GameObject obj);

	protected virtual void Update()
	{
		// Like the buttons, the back key does nothing while a scene loads.
		if (Input.GetKeyDown(KeyCode.Escape) && null == loadingLevelProgress) {
			LoadPrevScene();
			return;
		}
		
		// Cheat builds: pressing W forces a win while the round is not yet won.
		if (GameVersion.WITH_CHEATS && !isRoundWon && Input.GetKeyDown(KeyCode.W)) {
			OnRoundWon();
		}
	}

	private void LoadPrevScene()
	{
		string prevScene = ScenesNavigation.GetPrevSceneForScene(Application.loadedLevelName);
		// ScenesNavigation maps the loaded scene's name to the scene that comes before it.
		loadingLevelProgress = Application.LoadLevelAsync(prevScene);
	}

	protected void OnClosePressed()
	{
		string nextScene = ScenesNavigation.GetExitSceneForScene(Application.loadedLevelName);
		loadingLevelProgress = Application.LoadLevelAsync(nextScene);

		if (GameVersion.DEMO) {
			// Demo builds may show an interstitial ad on exit.
			InterstitialAds.ShowSometimes();
		}
		
	}
	
	private void PlayGameWonParticleEffect()
	{
		// Random.Range with ints excludes its upper bound, so each array element is equally
		// likely. The array needs at least one element.
		GameObject particleEffect = Assets.Instance.prefabsGameWonParticleEffects[Random.Range(0, Assets.Instance.prefabsGameWonParticleEffects.Length)];
		// The effect is spawned 1 unit further in z than this camera object.
		GameObject.Instantiate(particleEffect, transform.position + new Vector3(0f, 0f, 1f), Quaternion.identity);
	}
}
