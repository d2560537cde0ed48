/*
 * Static IMGUI helpers that draw labels, headers and buttons using styles from
 * Assets.Instance.guiSkin.customStyles, indexed by casting a CustomStyle value. The first label or
 * header drawn scales every custom style's font size and side padding by GUIScale.Scale and aligns
 * text for the current language's direction. Rect builders take unscaled sizes and scale them, and
 * further helpers set a fullscreen resolution or spawn floating text and textures from
 * GameObjectsPool.
 */
using I2.Loc;

using UnityEngine;

public static class GUIUtils
{
	public static bool USE_SHADED_LABELS = false;
	public static bool USE_SHADED_HEADERS = false;
	public static bool FONT_SUPPORTS_ASIAN_ON_ANDROID = true;
		
	public static float UnscaledScreenHeight
	{
		get
		{
			return UnityEngine.Screen.height / GUIScale.Scale;
		}
	}
	
	public static void SetFullscreenAtNativeResolution()
	{
		Resolution[] resolutions = Screen.resolutions;
		// Takes the last entry of Screen.resolutions as the native size; with an empty list
		// nothing changes.
		if (resolutions.Length > 0)
		{
			Resolution maxResolution = resolutions[resolutions.Length - 1];
			Screen.SetResolution(maxResolution.width, maxResolution.height, true);
		}
	}

	public static void DrawLabel(Rect rect, string sText)
	{
		InitializeFonts();
		// The shade is drawn first, so the normal label drawn after it in IMGUI order lands on
		// top.
		if (USE_SHADED_LABELS)
		{
			GUI.Label(rect, sText, GetStyle(CustomStyle.LABEL_SHADE));
		}
		
		GUI.Label(rect, sText, GetStyle(CustomStyle.LABEL));
	}

	public static void DrawLabelCentered(Rect rect, string sText)
	{
		InitializeFonts();
		if (USE_SHADED_LABELS)
		{
			GUI.Label(rect, sText, GetStyle(CustomStyle.LABEL_CENTERED_SHADE));
		}
		
		GUI.Label(rect, sText, GetStyle(CustomStyle.LABEL_CENTERED));
	}

	public static void DrawHeader(Rect rect, string sText)
	{
		InitializeFonts();
		if (USE_SHADED_HEADERS)
		{
			GUI.Label(rect, sText, GetStyle(CustomStyle.HEADER_SHADE));
		}
		
		GUI.Label(rect, sText, GetStyle(CustomStyle.HEADER));
	}

	public static void DrawHeaderWhite(Rect rect, string sText)
	{
		InitializeFonts();
		GUI.Label(rect, sText, GetStyle(CustomStyle.HEADER_WHITE));
	}

	public static bool DrawButton(Rect rect, string label, CustomStyle customStyle)
	{
		// The button gets empty text and the caption is drawn separately with the centred label
		// style, so captions look the same on every button style; a null label draws none.
		bool bPressed = GUI.Button(rect, string.Empty, Assets.Instance.guiSkin.customStyles[(int)customStyle]);

		if (label != null)
			DrawLabelCentered(rect, label);
		
		return bPressed;
	}
	
	public static bool DrawInvisibleButton(Rect rect)
	{
		return DrawButton(rect, string.Empty, CustomStyle.BTN_INVISIBLE);
	}
	
	public static GUIStyle GetStyle(CustomStyle customStyle)
	{
		return Assets.Instance.guiSkin.customStyles[(int)customStyle];
	}

	/// <summary>
	/// The flag is static, so later scene loads or GUIScale.Reset do not rescale fonts through
	/// here; AdjustFontSizesToGUIScale has to be called directly for that.
	/// </summary>
	private static void InitializeFonts()
	{
		// call this at the beginning of rendering of the first scene after start of the game
		if (!areFontsInitialized)
		{
			areFontsInitialized = true;
			AdjustFontSizesToGUIScale();
			AdjustFontAlignmentForCurLanguage();
		}
	}
	
	public static void AdjustFontSizesToGUIScale()
	{
		// Original sizes are captured on the first call only, so later calls scale from them
		// instead of compounding: size 20 becomes 40 at Scale 2 and stays 40 on a second call. The
		// int cast truncates, so padding 15 at Scale 1.5 gives 22.
		if (cachedUnscaledFontSizes.Length == 0)
			CacheUnscaledFontSizes();

		for (int n = 0; n < Assets.Instance.guiSkin.customStyles.Length; ++n)
		{
            Assets.Instance.guiSkin.customStyles[n].fontSize = (int)(cachedUnscaledFontSizes[n] * GUIScale.Scale);
            Assets.Instance.guiSkin.customStyles[n].padding.left = (int)(cachedUnscaledFontPaddingsLeft[n] * GUIScale.Scale);
            Assets.Instance.guiSkin.customStyles[n].padding.right = (int)(cachedUnscaledFontPaddingsRight[n] * GUIScale.Scale);
		}
	}
	
	private static void CacheUnscaledFontSizes()
	{
		cachedUnscaledFontSizes = new int[Assets.Instance.guiSkin.customStyles.Length];
		cachedUnscaledFontPaddingsLeft = new int[Assets.Instance.guiSkin.customStyles.Length];
		cachedUnscaledFontPaddingsRight = new int[Assets.Instance.guiSkin.customStyles.Length];
		for (int n = 0; n < Assets.Instance.guiSkin.customStyles.Length; ++n)
		{
			cachedUnscaledFontSizes[n] = Assets.Instance.guiSkin.customStyles[n].fontSize;
			cachedUnscaledFontPaddingsLeft[n] = Assets.Instance.guiSkin.customStyles[n].padding.left;
			cachedUnscaledFontPaddingsRight[n] = Assets.Instance.guiSkin.customStyles[n].padding.right;
		}
	}
	
	public static void AdjustFontAlignmentForCurLanguage()
	{
		// Left and right anchors swap to match the text direction, centred anchors stay as they
		// are, and styles already on the correct side are untouched, so repeating this after each
		// language switch is harmless.
		foreach (GUIStyle customStyle in Assets.Instance.guiSkin.customStyles)
		{
			if (LanguageUtils.IsCurrentLanguageRightToLeft())
			{
				// RTL
				if (customStyle.alignment == TextAnchor.LowerLeft)
					customStyle.alignment = TextAnchor.LowerRight;
				else if (customStyle.alignment == TextAnchor.MiddleLeft)
					customStyle.alignment = TextAnchor.MiddleRight;
				else if (customStyle.alignment == TextAnchor.UpperLeft)
					customStyle.alignment = TextAnchor.UpperRight;
			}
			else
			{
				// LTR
				if (customStyle.alignment == TextAnchor.LowerRight)
					customStyle.alignment = TextAnchor.LowerLeft;
				else if (customStyle.alignment == TextAnchor.MiddleRight)
					customStyle.alignment = TextAnchor.MiddleLeft;
				else if (customStyle.alignment == TextAnchor.UpperRight)
					customStyle.alignment = TextAnchor.UpperLeft;
			}
		}
	}

	public static Rect MakeRect(float left, float top, float width, float height)
	{
		left *= GUIScale.Scale;
		top *= GUIScale.Scale;
		// A negative value counts from the right or bottom edge: at Scale 2, MakeRect(-48, 0, 48,
		// 48) gets left = Screen.width - 96 and width 96, so it touches the right edge.
		if (left < 0)
			left = Screen.width + left;
		if (top < 0)
			top = Screen.height + top;
		return new Rect(left, top, width * GUIScale.Scale, height * GUIScale.Scale);
	}
	
	public static Rect MakeRectCentered(float left, float top, float width, float height)
	{
		top *= GUIScale.Scale;
		if (top < 0)
			top = Screen.height + top;
		// left is an offset from the horizontal centre and is never wrapped, so left = -width / 2
		// centres the rect.
		return new Rect(Screen.width * 0.5f + left * GUIScale.Scale, top, width * GUIScale.Scale, height * GUIScale.Scale);
	}
	
	public static Rect MakeRectVertCentered(float left, float top, float width, float height)
	{
		left *= GUIScale.Scale;
		if (left < 0)
			left = Screen.width + left;
		return new Rect(left, Screen.height * 0.5f + top * GUIScale.Scale, width * GUIScale.Scale, height * GUIScale.Scale);
	}

	// lifetimeSec is a floating text lifetime in seconds
	public static void ShowFloatingTextOnScreen(MonoBehaviour monoBehaviour, string sText, Font font, Vector2 vPosOnScreen, float lifetimeSec)
	{
		// vPosOnScreen becomes the object position that GUIText reads in viewport coordinates from
		// 0 to 1, the same space the InWorld variant produces.
		GameObject floatingText = GameObjectsPool.GetObjectInstance(Assets.Instance.prefabFloatingText, new Vector3(vPosOnScreen.x, vPosOnScreen.y, 0), Assets.Instance.prefabFloatingText.transform.rotation);
		floatingText.GetComponent<GUIText>().text = sText;
		floatingText.GetComponent<GUIText>().font = font;
		// The pooled object returns after lifetimeSec through a coroutine on monoBehaviour, so
		// that behaviour must stay active for the release to happen.
		monoBehaviour.StartCoroutine(GameObjectsPool.FreeInstanceAfterDelay(floatingText, lifetimeSec));
	}
	
	// lifetimeSec is a floating text lifetime in seconds
	public static void ShowFloatingTextInWorld(MonoBehaviour monoBehaviour, string sText, Font font, Vector3 vPosInWorld, float lifetimeSec)
	{
		// Needs a Camera on monoBehaviour's GameObject; the viewport depth is dropped when the
		// result is stored in a Vector2.
		Vector2 vPosInWorldOnScreen = monoBehaviour
			.GetComponent<Camera>()
			.WorldToViewportPoint(vPosInWorld);
		ShowFloatingTextOnScreen(monoBehaviour, sText, font, vPosInWorldOnScreen, lifetimeSec);
	}
	
    // lifetimeSec is a floating text lifetime in seconds
	public static void ShowFloatingTextureOnScreen(MonoBehaviour monoBehaviour, Texture2D texture, Vector2 vPosOnScreen, float fWidth, float fHeight, float lifetimeSec)
	{
		GameObject floatingTexture = GameObjectsPool.GetObjectInstance(Assets.Instance.prefabFloatingTexture, new Vector3(vPosOnScreen.x, vPosOnScreen.y, 0), Assets.Instance.prefabFloatingTexture.transform.rotation);
		floatingTexture.GetComponent<GUITexture>().texture = texture;
        // The inset is centred on the object position, so fWidth and fHeight are pixels spread
        // around that point.
        Rect pixelInset = new Rect(-fWidth / 2.0f, -fHeight / 2.0f, fWidth, fHeight);
        floatingTexture.GetComponent<GUITexture>().pixelInset = pixelInset;
		monoBehaviour.StartCoroutine(GameObjectsPool.FreeInstanceAfterDelay(floatingTexture, lifetimeSec));
	}
	
    // lifetimeSec is a floating text lifetime in seconds
	public static void ShowFloatingTextureInWorld(MonoBehaviour monoBehaviour, Texture2D texture, Vector3 vPosInWorld, float fWidth, float fHeight, float lifetimeSec)
	{
		Vector2 vPosInWorldOnScreen = monoBehaviour
			.GetComponent<Camera>()
			.WorldToViewportPoint(vPosInWorld);
		ShowFloatingTextureOnScreen(monoBehaviour, texture, vPosInWorldOnScreen, fWidth, fHeight, lifetimeSec);
	}
	
	public static void PutTextureOnScreen(MonoBehaviour monoBehaviour, Texture2D texture, Vector2 vPosOnScreen, float fAbsWidth, float fAbsHeight)
	{
		GameObject floatingTexture = GameObjectsPool.GetObjectInstance(Assets.Instance.prefabFloatingTexture, new Vector3(vPosOnScreen.x, vPosOnScreen.y, 0), Assets.Instance.prefabFloatingTexture.transform.rotation);
		floatingTexture.GetComponent<GUITexture>().texture = texture;
		// Size comes from the transform scale rather than a pixel inset, and this method schedules
		// no release.
		floatingTexture.GetComponent<GUITexture>().transform.localScale = new Vector3(fAbsWidth, fAbsHeight, 1);
	}
	
	private static bool areFontsInitialized = false;
	
	/// <summary>
	/// An empty array marks that the unscaled sizes have not been captured yet.
	/// </summary>
	private static int[] cachedUnscaledFontSizes = new int[0];

    private static int[] cachedUnscaledFontPaddingsLeft = new int[0];

    private static int[] cachedUnscaledFontPaddingsRight = new int[0];
}
