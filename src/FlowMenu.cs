/*
 * Shows a horizontally scrolling row of equal-sized buttons whose count and content come from a
 * subclass through GetNumButtons and DrawButton. Start converts the unscaled sizes to pixels with
 * GUIScale and places a focus slot in the middle of the area below reservedOnTop. It also restores
 * the focused index that OnDisable saves per scene in PlayerPrefs. Drags reported by TouchScreen
 * move fListOffset and make the nearest button the focus, and Update can then slide the row onto
 * it. Once loadingLevelProgress is set, OnGUI draws only the load progress.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(TouchScreen))]
[RequireComponent(typeof(AudioSource))]
public abstract class FlowMenu : CheckedMonoBehaviour
{
	public float buttonWidth = 230;
	public float buttonHeight = 330;
	public float spaceBtwButtons = 8;

	[CanBeZero]
	public float reservedOnTop = 0;
	
	public static bool IS_MAGNETIC = false;
	
	private Rect rectExitBtn;
	/// <summary>
	/// Horizontal shift of the whole row in pixels; 0 puts button 0 in the focus slot, and each
	/// further step of fButtonWidth + fSpaceBtwButtons to the left brings the next button in.
	/// </summary>
	private float fListOffset;
	/// <summary>
	/// Offset at which the focused button sits exactly in the focus slot; the magnet in Update
	/// moves fListOffset toward it.
	/// </summary>
	private float fListOptimalOffset;
	private Rect rectButtonInFocus;
	private float fButtonWidth;
	private float fButtonHeight;
	private float fSpaceBtwButtons;
	private float fTotalListWidth;
	private int nButtonInFocus;		// from 0 up to nButtons - 1

	private int nButtons;
	
	private float fDotSize;
	private const float fListMagnetSpeed = 500;
	
	protected abstract int GetNumButtons();
	protected abstract void DrawButton(int nButton, Rect rectButton);
	
	[NonSerialized]
	protected TouchScreen touchScreen;
	
	private bool bIsTouchingScreen;

	protected AsyncOperation loadingLevelProgress;

	protected virtual void Start()
	{
		rectExitBtn = GUIUtils.MakeRect(0, 0, 48, 48);
		fButtonWidth = buttonWidth * GUIScale.Scale;
		fButtonHeight = buttonHeight * GUIScale.Scale;
		fSpaceBtwButtons = spaceBtwButtons * GUIScale.Scale;
		
		fDotSize = 24 * GUIScale.Scale;
		
		nButtons = GetNumButtons();
		
		// The vertical centre is (Screen.height + reservedOnTop) / 2, halfway between the reserved
		// strip and the bottom edge; reservedOnTop is used as pixels and is not scaled.
		rectButtonInFocus = new Rect((Screen.width - fButtonWidth) / 2,
			(Screen.height + reservedOnTop) * 0.5f - fButtonHeight * 0.5f,
			fButtonWidth, fButtonHeight);
		
		// With Scale 1, width 230, gap 8 and 5 buttons this is 238 * 5 - 8 = 1182, since no gap
		// follows the last button.
		fTotalListWidth = (fButtonWidth + fSpaceBtwButtons) * GetNumButtons() - fSpaceBtwButtons;
		
		touchScreen = GetComponent<TouchScreen>();
		
		FocusOnButton(PlayerPrefs.GetInt(Application.loadedLevelName + "_button_in_focus", 0));
	}

	protected virtual void OnEnable()
	{
		touchScreen.OnTapEvent += OnTap;
		touchScreen.OnDragEvent += OnDrag;
		touchScreen.OnTouchDownEvent += OnTouchDown;
		touchScreen.OnTouchUpEvent += OnTouchUp;
		touchScreen.OnCanceledTapEvent += OnCanceledTap;
	}

	protected virtual void OnDisable()
	{
		touchScreen.OnTapEvent -= OnTap;
		touchScreen.OnDragEvent -= OnDrag;
		touchScreen.OnTouchDownEvent -= OnTouchDown;
		touchScreen.OnTouchUpEvent -= OnTouchUp;
		touchScreen.OnCanceledTapEvent -= OnCanceledTap;

		PlayerPrefs.SetInt(Application.loadedLevelName + "_button_in_focus", nButtonInFocus);
	}

	protected void OnGUI()
	{
		GUI.skin = Assets.Instance.guiSkin;

		if (ParentalGate.IsShown() || UserSatisfactionSurvey.IsShown())
		{
			// skip GUI drawing if Parental Gate is shown
			// since Parental Gate contains its own full-screen GUI
			return;
		}
		
		if (loadingLevelProgress != null)
		{
			Popup.DrawLoadingLevelProgress(loadingLevelProgress);
			return;
		}

		if (GUIUtils.DrawButton(rectExitBtn, null, CustomStyle.BTN_CLOSE))
		{
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			OnClosePressed();
			return;
		}
		
		float fPosX, fPosY;
		// optimization: draw only current level, one left and one right to it
		fPosX = rectButtonInFocus.x + fListOffset;
		fPosY = rectButtonInFocus.y;
		// Button n lies at rectButtonInFocus.x + fListOffset + n strides, so the walk only has to
		// add nLeft strides before it starts.
		int nLeft = Mathf.Max(0, nButtonInFocus - 1);
		int nRight = Mathf.Min(nButtons - 1, nButtonInFocus + 1);
		fPosX += (fButtonWidth + fSpaceBtwButtons) * nLeft;
		
		for (int n = nLeft; n <= nRight; ++n)
		{
			Rect rectButton = new Rect(fPosX, fPosY,
										fButtonWidth, fButtonHeight);
			DrawButton(n, rectButton);
			
			fPosX += fButtonWidth + fSpaceBtwButtons;
		}
		
		if (nButtons > 1)
			DrawDots();
		
		DrawCustomGUI();
	}
	
	private void DrawDots()
	{
		// The dots are centred horizontally, 32 scaled units above the bottom. Unfocused dots are
		// drawn at 75% size and inset by 12.5% on each side, so every centre stays on one line.
		float fPosY = Screen.height - 32 * GUIScale.Scale;
		float fPosX = (Screen.width - nButtons * fDotSize) / 2;
		for (int n = 0; n < nButtons; ++n)
		{
			Rect rectDot = (nButtonInFocus == n) ?
				new Rect(fPosX, fPosY, fDotSize, fDotSize) :
				new Rect(fPosX + 0.125f * fDotSize, fPosY + 0.125f * fDotSize, 0.75f * fDotSize, 0.75f * fDotSize);
			GUI.DrawTexture(rectDot, (nButtonInFocus == n) ? Assets.Instance.texDotCurrent : Assets.Instance.texDotOther);

			if (GUIUtils.DrawInvisibleButton(rectDot))
			{
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
				FocusOnButton(n);
			}
			
			fPosX += fDotSize;
		}
	}

	public void OnTap(Vector3 position)
	{
	}
	
	public void OnDrag(Vector3 vDistance, Vector3 newPos)
	{
		fListOffset += vDistance.x;
		// Keeps the offset between 0 (first button in focus) and fButtonWidth - fTotalListWidth
		// (last button in focus). In the example above that is 230 - 1182 = -952, which is -4 *
		// 238.
		fListOffset = Mathf.Min(0, fListOffset);
		float fMinOffsetX = fButtonWidth - fTotalListWidth;
		fListOffset = Mathf.Max(fMinOffsetX, fListOffset);
		
		// Focus goes to the nearest stride: an offset of -300 gives round(300 / 238) = 1, so the
		// target becomes -238.
		nButtonInFocus = (int) Mathf.Round(-fListOffset / (fButtonWidth + fSpaceBtwButtons));
		nButtonInFocus = Mathf.Max(0, Mathf.Min(nButtonInFocus, nButtons - 1));
		fListOptimalOffset = -nButtonInFocus * (fButtonWidth + fSpaceBtwButtons);
	}
	
	public void OnTouchDown(Vector3 position)
	{
		bIsTouchingScreen = true;
	}
	
	public void OnTouchUp(Vector3 position)
	{
		bIsTouchingScreen = false;
	}
	
	public void OnCanceledTap()
	{
		bIsTouchingScreen = false;
	}
	
	private void Update()
	{
		if (IS_MAGNETIC && !bIsTouchingScreen && fListOffset != fListOptimalOffset)
		{
			// Moves at most 500 * deltaTime pixels per frame, about 8.3 at 60 frames per second,
			// and snaps once the rest is shorter than one step, so it never overshoots.
			float fDistToSlide = fListOptimalOffset - fListOffset;
			float fMovingDistance = Time.deltaTime * fListMagnetSpeed;
			if (Mathf.Abs(fDistToSlide) < fMovingDistance)
				fListOffset = fListOptimalOffset;
			else if (fDistToSlide > 0)
				fListOffset += fMovingDistance;
			else
				fListOffset -= fMovingDistance;
		}
		
		// On Android the back key arrives as Escape. Like the buttons, it does nothing while a scene
		// loads.
		if (Input.GetKeyDown(KeyCode.Escape) && loadingLevelProgress == null)
		{
			OnClosePressed();
			return;
		}
	}

	/// <summary>
	/// Setting loadingLevelProgress makes OnGUI show only the progress and makes Update ignore
	/// Escape, so the close action cannot start a second load.
	/// </summary>
	protected virtual void OnClosePressed()
	{
		loadingLevelProgress = Application.LoadLevelAsync("StartScreen");
	}
	
	private void FocusOnButton(int nButton)
	{
		nButtonInFocus = nButton;
		fListOffset = fListOptimalOffset = -nButtonInFocus * (fButtonWidth + fSpaceBtwButtons);
	}
	
	protected virtual void DrawCustomGUI()
	{
	}
}
