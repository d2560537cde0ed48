/*
 * Lays out and draws a modal dialog with Unity's immediate-mode GUI. It draws a shaded full-screen
 * backdrop, a 4:3 background box, a message and portraits, plus OK, next, previous and skip
 * buttons that play a press sound and invoke callbacks. CheckInitialized computes all rectangles
 * lazily from Screen size and GUIScale.Scale and caches them in static fields. Those fields are
 * shared by the draw methods and by the public Rect properties that other screens use to align
 * their own controls. Draw methods must run inside OnGUI on every GUI event, since a click is only
 * seen while its button is being drawn.
 */
using UnityEngine;

public static class Popup
{
	
	/// <summary>
	/// Callback for a button press; it takes no arguments, so callers capture any state they need.
	/// </summary>
	public delegate void OnButtonClick();

	
	private static Rect rectDialog;

	
	private static Rect rectHeader;

	
	private static Rect rectMessage;

	
	private static Rect rectBtnLeft;

	
	private static Rect rectBtnCenter;

	
	private static Rect rectBtnRight;

	
	private static Rect rectBtnSkip;

	
	private static Rect rectIconLeft;

	
	private static Rect rectIconRight;

	
	private static Rect rectIllustration;

	
	private static Rect rectFullScreen;

	
	private static Rect rectLoading;

	
	private static float timestampStartedLoading;

	
	private static AsyncOperation lastLoadingOperation;

	
	/// <summary>
	/// The dialog spans the full screen height and is 1.333 times as wide, centered horizontally;
	/// for a 1920x1080 screen it is about 1440 wide and starts near x = 240. Every other offset and
	/// size is multiplied by GUIScale.Scale, so the scale read here stays in effect until Reset.
	/// </summary>
	private static void Initialize()
	{
		float dialogWidth = Screen.height * 1.333f;
		Popup.rectDialog = new Rect(Screen.width * 0.5f - dialogWidth * 0.5f, 0f, dialogWidth, Screen.height);
		Popup.rectHeader = new Rect(Popup.rectDialog.x + 35f * GUIScale.Scale, Popup.rectDialog.y + 35f * GUIScale.Scale, Popup.rectDialog.width - 70f * GUIScale.Scale, 64f * GUIScale.Scale);
		Popup.rectMessage = new Rect(Popup.rectDialog.x + 50f * GUIScale.Scale, Popup.rectDialog.y + 40f * GUIScale.Scale, Popup.rectDialog.width - 100f * GUIScale.Scale, Popup.rectDialog.height - 100f * GUIScale.Scale);
		Popup.rectIconLeft = new Rect(Popup.rectDialog.x + 15f * GUIScale.Scale, Popup.rectDialog.y + 15f * GUIScale.Scale, 128f * GUIScale.Scale, 128f * GUIScale.Scale);
		Popup.rectIconRight = new Rect(Popup.rectDialog.x + Popup.rectDialog.width - 143f * GUIScale.Scale, Popup.rectDialog.y + 15f * GUIScale.Scale, 128f * GUIScale.Scale, 128f * GUIScale.Scale);
		// The illustration and center button are centered on the screen midpoint, which matches
		// the dialog's because the dialog is centered. Screen.width / 2 is integer division, so an
		// odd width rounds down.
		Popup.rectIllustration = new Rect(Screen.width / 2 - 64f * GUIScale.Scale, Popup.rectDialog.y + Popup.rectDialog.height - 153f * GUIScale.Scale, 128f * GUIScale.Scale, 128f * GUIScale.Scale);
		Popup.rectBtnLeft = new Rect(Popup.rectDialog.x + 15f * GUIScale.Scale, Popup.rectDialog.y + Popup.rectDialog.height - 63f * GUIScale.Scale, 48f * GUIScale.Scale, 48f * GUIScale.Scale);
		Popup.rectBtnCenter = new Rect(Screen.width / 2 - 32f * GUIScale.Scale, Popup.rectDialog.y + Popup.rectDialog.height - 79f * GUIScale.Scale, 64f * GUIScale.Scale, 64f * GUIScale.Scale);
		Popup.rectBtnRight = new Rect(Popup.rectDialog.x + Popup.rectDialog.width - 63f * GUIScale.Scale, Popup.rectDialog.y + Popup.rectDialog.height - 63f * GUIScale.Scale, 48f * GUIScale.Scale, 48f * GUIScale.Scale);
		// The skip button sits just above the right button; it has no public property and only
		// DrawConversationLine uses it.
		Popup.rectBtnSkip = new Rect(Popup.rectDialog.x + Popup.rectDialog.width - 79f * GUIScale.Scale, Popup.rectDialog.y + Popup.rectDialog.height - 99f * GUIScale.Scale, 64f * GUIScale.Scale, 32f * GUIScale.Scale);
		Popup.rectFullScreen = new Rect(0f, 0f, Screen.width, Screen.height);
		Popup.rectLoading = new Rect(Screen.width / 2 - 128f * GUIScale.Scale, Screen.height / 2 - 20f * GUIScale.Scale, 256f * GUIScale.Scale, 40f * GUIScale.Scale);
	}

	
	private static bool isInitialized = false;

	
	private static void CheckInitialized()
	{
		if (!Popup.isInitialized)
		{
			Popup.Initialize();
			Popup.isInitialized = true;
		}
	}

	
	/// <summary>
	/// Forces the next CheckInitialized to rebuild every rectangle from the current Screen size and
	/// GUIScale.Scale.
	/// </summary>
	public static void Reset()
	{
		Popup.isInitialized = false;
	}

	
	/// <summary>
	/// Each property below goes through CheckInitialized, so reading one before any draw call still
	/// returns a laid-out rectangle.
	/// </summary>
	public static Rect RectBg
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectDialog;
		}
	}

	
	public static Rect RectFullScreen
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectFullScreen;
		}
	}

	
	public static Rect RectMessage
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectMessage;
		}
	}

	
	public static Rect RectIconLeft
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectIconLeft;
		}
	}

	
	public static Rect RectIconRight
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectIconRight;
		}
	}

	
	public static Rect RectHeader
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectHeader;
		}
	}

	
	public static Rect RectBtnCenter
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectBtnCenter;
		}
	}

	
	public static Rect RectBtnLeft
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectBtnLeft;
		}
	}

	
	public static Rect RectBtnRight
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectBtnRight;
		}
	}

	
	public static Rect RectLoading
	{
		get
		{
			Popup.CheckInitialized();
			return Popup.rectLoading;
		}
	}

	
	/// <summary>
	/// The callback is invoked directly, so it must be non-null; it runs during the GUI event that
	/// reported the click.
	/// </summary>
	public static void Draw(string sMessage, AudioSource audio, Popup.OnButtonClick onButtonClick)
	{
		Popup.CheckInitialized();
		GUI.DrawTexture(Popup.rectFullScreen, Assets.Instance.texShadeEven50);
		GUI.DrawTexture(Popup.rectDialog, Assets.Instance.texBgDialog);
		GUIUtils.DrawLabelCentered(Popup.rectMessage, sMessage);
		if (GUIUtils.DrawButton(Popup.rectBtnCenter, null, CustomStyle.BTN_OK))
		{
			AudioUtils.PlaySound(audio, Assets.Instance.audioButtonPress);
			onButtonClick();
		}
	}

	
	/// <summary>
	/// The icon is drawn after the base popup so it lies over the background; a callback fired by
	/// the button therefore runs before the icon is drawn in that call.
	/// </summary>
	public static void Draw(string sMessage, Texture2D iconLeft, AudioSource audio, Popup.OnButtonClick onButtonClick)
	{
		Popup.Draw(sMessage, audio, onButtonClick);
		GUI.DrawTexture(Popup.rectIconLeft, iconLeft);
	}

	
	/// <summary>
	/// line.message is a localization key resolved by LanguageUtils.Get. onNextClick is required; a
	/// null onPrevClick or onSkipClick hides that button.
	/// </summary>
	public static void DrawConversationLine(ConversationLine line, AudioSource audio, Popup.OnButtonClick onNextClick, bool isFinalLine, Popup.OnButtonClick onPrevClick, Popup.OnButtonClick onSkipClick)
	{
		Popup.CheckInitialized();
		GUI.DrawTexture(Popup.rectFullScreen, Assets.Instance.texShadeEven50);
		GUI.DrawTexture(Popup.rectDialog, Assets.Instance.texBgDialog);
		GUIUtils.DrawLabel(Popup.rectMessage, LanguageUtils.Get(line.message));
		if (line.showOnRight)
		{
			GUI.DrawTexture(Popup.rectIconRight, line.speakingPortrait);
		}
		else
		{
			GUI.DrawTexture(Popup.rectIconLeft, line.speakingPortrait);
		}
		if (null != line.illustration)
		{
			GUI.DrawTexture(Popup.rectIllustration, line.illustration);
		}
		// On the final line the right button shows as OK instead of next but still calls
		// onNextClick.
		if (GUIUtils.DrawButton(Popup.rectBtnRight, null, (!isFinalLine) ? CustomStyle.BTN_NEXT : CustomStyle.BTN_OK))
		{
			AudioUtils.PlaySound(audio, Assets.Instance.audioButtonPress);
			onNextClick();
		}
		if (onPrevClick != null && GUIUtils.DrawButton(Popup.rectBtnLeft, null, CustomStyle.BTN_PREV))
		{
			AudioUtils.PlaySound(audio, Assets.Instance.audioButtonPress);
			onPrevClick();
		}
		// Skip is offered only before the final line.
		if (!isFinalLine && onSkipClick != null && GUIUtils.DrawButton(Popup.rectBtnSkip, null, CustomStyle.BTN_SKIP))
		{
			AudioUtils.PlaySound(audio, Assets.Instance.audioButtonPress);
			onSkipClick();
		}
	}

	
	/// <summary>
	/// Shows a localized percentage only after the same operation has been loading for more than
	/// half a second, so quick loads show nothing. Passing a different operation restarts that
	/// delay.
	/// </summary>
	public static void DrawLoadingLevelProgress(AsyncOperation loadingLevelProgress)
	{
		if (Popup.lastLoadingOperation == null || Popup.lastLoadingOperation != loadingLevelProgress)
		{
			Popup.timestampStartedLoading = Time.time;
		}
		Popup.lastLoadingOperation = loadingLevelProgress;
		if (Time.time - Popup.timestampStartedLoading > 0.5f)
		{
			// progress runs from 0 to 1 and is truncated, so 0.456 shows as 45%.
			GUIUtils.DrawLabelCentered(Popup.RectLoading, LanguageUtils.Get("STR_LOADING") + " " + (int)(loadingLevelProgress.progress * 100f) + "%");
		}
	}
}
