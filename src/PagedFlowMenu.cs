/*
 * Shows a horizontal strip of pages, each a grid of buttons that a subclass counts and draws, and
 * lets the user swipe or tap dots to change page. Start turns the inspector sizes into scaled
 * pixels, computes the page count and the focused page's rectangle, and restores the page last
 * shown in this scene. Drag events from TouchScreen shift fListOffset, which OnGUI adds to every
 * page's x each frame. When IS_MAGNETIC is set, Update slides that offset toward the focused page.
 * OnDisable stores the focused page for the next Start.
 */
using UnityEngine;

[RequireComponent(typeof(TouchScreen))]
[RequireComponent(typeof(AudioSource))]
public abstract class PagedFlowMenu : CheckedMonoBehaviour
{
	/// <summary>
	/// Both must be above zero, because Start divides by them and by their product.
	/// </summary>
	public int buttonRowsPerPage = 2;
	public int buttonColumnsPerPage = 2;

	public float baseDisplayAreaWidth = 230.0f;
	public float baseDisplayAreaHeight = 330.0f;

	public float spaceBtwColumns = 8.0f;
	public float spaceBtwRows = 8.0f;
	public float spaceBtwPages = 24.0f;

	private Rect rectExitBtn;

	private float fListOffset;
	private float fListOptimalOffset;
	private Rect rectPageInFocus;
	
	private float fButtonWidth;
	private float fButtonHeight;
	private float fSpaceBetweenColumns;
	private float fSpaceBetweenRows;
	private float fSpaceBetweenPages;
	
	private float fTotalListWidth;
	[System.NonSerialized]
	protected TouchScreen touchScreen;
	
	protected AsyncOperation loadingLevelProgress;

	// reflects the height of all the permanent annoying stuff at the top, e.g. the banner ad, so the controls don't overlap it
	[CanBeZero]
	public float reservedOnTop;

	public bool centerPageIfNotFull;

	private int buttonsPerPage;
	
	private int nPageInFocus;
	private int nPages;
	
	private int nButtons;

	private float fDotSize;

    private const float fListMagnetSpeed = 500.0f;
	
	/// <summary>
	/// The count is read once, in Start; DrawButton must draw button nButton inside the given
	/// rectangle.
	/// </summary>
	protected abstract int GetNumButtons();
	protected abstract void DrawButton(int nButton, Rect rectButton);

	
	private bool bIsTouchingScreen;

	/// <summary>
	/// Static, so it switches snapping for every menu at once; while false, the strip stays
	/// wherever a drag left it.
	/// </summary>
	public static bool IS_MAGNETIC = false;
	
    protected string sPopupMessage;

	protected virtual void Start()
	{
		rectExitBtn = GUIUtils.MakeRect(4, 4, 48, 48);
		
		buttonsPerPage = buttonRowsPerPage * buttonColumnsPerPage;
		fButtonWidth 	= baseDisplayAreaWidth * GUIScale.Scale / buttonColumnsPerPage;
		fButtonHeight 	= baseDisplayAreaHeight * GUIScale.Scale / buttonRowsPerPage;
		
		fSpaceBetweenColumns = spaceBtwColumns * GUIScale.Scale;
		fSpaceBetweenRows = spaceBtwRows * GUIScale.Scale;
		fSpaceBetweenPages = spaceBtwPages * GUIScale.Scale;
        fDotSize = 24 * GUIScale.Scale;
		
		nButtons = GetNumButtons();
		// Ceiling division: 9 buttons on 4-button pages give (9 + 3) / 4 = 3 pages, and zero
		// buttons give zero pages.
		nPages = (nButtons + buttonsPerPage - 1) / buttonsPerPage;
		
		float fTotalAreaWidth = fButtonWidth * buttonColumnsPerPage + fSpaceBetweenColumns * (buttonColumnsPerPage - 1);
		float fTotalAreaHeight = fButtonHeight * buttonRowsPerPage + fSpaceBetweenRows * (buttonRowsPerPage - 1);
		// Centred across the screen and vertically in the space below reservedOnTop. With the
		// defaults at scale 1, buttons are 115 by 165, so this rectangle is 115*2+8 = 238 wide and
		// 165*2+8 = 338 high.
		rectPageInFocus = new Rect(	(Screen.width - fTotalAreaWidth ) / 2,
									(Screen.height + reservedOnTop) * 0.5f - fTotalAreaHeight * 0.5f,
									fTotalAreaWidth,
									fTotalAreaHeight);
		// All pages side by side with no trailing gap: 3 pages of 238 with gaps of 24 give 262*3 -
		// 24 = 762.
		fTotalListWidth = (rectPageInFocus.width + fSpaceBetweenPages) * nPages - fSpaceBetweenPages;
		
		touchScreen = GetComponent<TouchScreen>();
		
		// Restores the page saved in OnDisable under a key per scene, at most the last page, as
		// the list may have shrunk since.
		FocusOnPage(Mathf.Min(PlayerPrefs.GetInt(Application.loadedLevelName + "_page_in_focus", 0), Mathf.Max(0, nPages - 1)));
	}
	
	/// <summary>
	/// Drawing is tiered. A pending popup hides everything else, and an open parental gate or
	/// survey hides the menu. A scene load shows only its progress. Otherwise the close button is
	/// drawn, and in frames where it is not pressed the pages, dots and subclass extras are drawn
	/// too.
	/// </summary>
	protected void OnGUI()
	{
		GUI.skin = Assets.Instance.guiSkin;
		
        if(null != sPopupMessage)
        {
            Popup.Draw(sPopupMessage, GetComponent<AudioSource>(), delegate(){ sPopupMessage = null; });
            return;
        }

        if(ParentalGate.IsShown() || UserSatisfactionSurvey.IsShown())
        {
            return;
        }

        if(null != loadingLevelProgress)
		{
            Popup.DrawLoadingLevelProgress(loadingLevelProgress);
		}
        else
		{
            if(ShouldDrawCloseButton() && GUIUtils.DrawButton(rectExitBtn, null, CustomStyle.BTN_CLOSE))
			{
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
				OnClosePressed();
			}
			else
			{
				DrawPages();
                if(nPages > 1)
    				DrawDots();
		
				DrawCustomGUI();
			}
		}

	}

    /// <summary>
    /// Draws one dot per page in a row centred across the screen, 32 scaled pixels above the bottom
    /// edge; newTop holds the x coordinate and newLeft the y. Other dots are three quarters size
    /// and inset by an eighth, so they share the focused dot's centre.
    /// </summary>
    private void DrawDots()
    {
        float newLeft = Screen.height - 32 * GUIScale.Scale;
        float newTop = (Screen.width - nPages * fDotSize) * 0.5f;
        for(int i = 0; i < nPages; ++i)
        {
            Rect rect;
            if(nPageInFocus == i)
                rect = new Rect(newTop, newLeft, fDotSize, fDotSize);
            else
                rect = new Rect(newTop + fDotSize * 0.125f, newLeft + fDotSize * 0.125f, fDotSize * 0.75f, fDotSize * 0.75f);

            GUI.DrawTexture(rect, (nPageInFocus == i)? Assets.Instance.texDotCurrent: Assets.Instance.texDotOther);

            if(GUIUtils.DrawInvisibleButton(rect))
            {
                AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
                FocusOnPage(i);
            }

            newTop += fDotSize;
        }
    }

	/// <summary>
	/// Only the focused page and its neighbours are drawn: with focus on page 2 of 3, pages 1 and 2
	/// are drawn, each placed its index times one page pitch right of rectPageInFocus plus
	/// fListOffset.
	/// </summary>
	private void DrawPages()
	{
		float fPageX = rectPageInFocus.x + fListOffset;
		float fPageY = rectPageInFocus.y;

		int nPageToDraw1 = Mathf.Max(0, nPageInFocus - 1);
		int nPageToDraw2 = Mathf.Min(nPages - 1, nPageInFocus + 1);

		fPageX += ((rectPageInFocus.width + fSpaceBetweenPages) * nPageToDraw1);

		for(int nPage = nPageToDraw1; nPage <= nPageToDraw2; ++nPage)
		{
			DrawPage(nPage, fPageX, fPageY);
			fPageX += rectPageInFocus.width + fSpaceBetweenPages;
		}
	}
	
	private void DrawPage(int nPage, float fLeft, float fTop)
	{
		int nButton1 = nPage * buttonsPerPage;
		int nButton2 = Mathf.Min(nButton1 + buttonsPerPage - 1, nButtons - 1);
		
		int nButtonsOnThisPage = nButton2 - nButton1 + 1;
		
		if((1 == nButtonsOnThisPage) && centerPageIfNotFull)
		{
			DrawSingleCenteredButton(nButton1, fLeft, fTop);
		}
		else
		{
			// Partly filled pages are centred vertically only. On a 3 by 3 grid holding 2 buttons,
			// one row is used and the grid moves down by (3 - 1) * (height + gap) / 2, one row
			// pitch, while the columns still start at the left.
			if((nButtonsOnThisPage < buttonsPerPage) && centerPageIfNotFull)
			{
				int nButtonRows = (nButtonsOnThisPage + buttonColumnsPerPage - 1) / buttonColumnsPerPage;
				if(nButtonRows < buttonRowsPerPage)
				{
	                fTop += (buttonRowsPerPage - nButtonRows)*(fButtonHeight + fSpaceBetweenRows)*0.5f;
				}
			}
			
			for(int nRow = 0, nButton = nButton1; nRow < buttonRowsPerPage && nButton <= nButton2; ++nRow)
			{
				for(int nColumn = 0; nColumn < buttonColumnsPerPage && nButton <= nButton2; ++nColumn, ++nButton)
				{
					Rect rectButton = new Rect(	fLeft + nColumn * (fButtonWidth + fSpaceBetweenColumns),
												fTop + nRow * (fButtonHeight + fSpaceBetweenRows),
												fButtonWidth,
												fButtonHeight);
                    DrawButton(nButton, rectButton);
				}
			}
		}
	}

    private void DrawSingleCenteredButton(int nButton, float fLeft, float fTop)
    {
        // The centre of the full grid: n buttons and n - 1 gaps in each direction.
        float fButtonCenterX = fLeft + (buttonColumnsPerPage * (fButtonWidth + fSpaceBetweenColumns) - fSpaceBetweenColumns) * 0.5f;
        float fButtonCenterY = fTop + (buttonRowsPerPage * (fButtonHeight + fSpaceBetweenRows) - fSpaceBetweenRows) * 0.5f;
        Rect rectButton = new Rect(	fButtonCenterX - fButtonWidth * 0.5f,
                                    fButtonCenterY - fButtonHeight * 0.5f,
                                    fButtonWidth,
                                    fButtonHeight);
        DrawButton(nButton, rectButton);
    }


	public void OnTap(Vector3 position)
	{
	}

	/// <summary>
	/// Clamps the strip between 0 (first page) and width - fTotalListWidth (last page); with pitch
	/// 262 and 3 pages that is 238 - 762 = -524 = -2 * 262. The focus is the nearest whole pitch,
	/// so an offset of -400 gives 1.53, which rounds to page 2.
	/// </summary>
	public void OnDrag(Vector3 vDistance, Vector3 newPos)
	{
		fListOffset += vDistance.x;
		fListOffset = Mathf.Min(0, fListOffset);

		float fMinOffset = rectPageInFocus.width - fTotalListWidth;
		fListOffset = Mathf.Max(fMinOffset, fListOffset);

		nPageInFocus = (int)(Mathf.Round(-fListOffset / (rectPageInFocus.width + fSpaceBetweenPages)));
		nPageInFocus = Mathf.Max(0, Mathf.Min(nPageInFocus, nPages - 1));
		
		fListOptimalOffset = -nPageInFocus * (rectPageInFocus.width + fSpaceBetweenPages);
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
		// Moves at 500 pixels per second and snaps the final step, so it never overshoots; nothing
		// moves while a finger is down.
		if(IS_MAGNETIC && !bIsTouchingScreen && fListOffset != fListOptimalOffset)
		{
			float fDistance = fListOptimalOffset - fListOffset;
			float fDelta = Time.deltaTime * fListMagnetSpeed;
			
			if(Mathf.Abs(fDistance) < fDelta)
			{
				fListOffset = fListOptimalOffset;
			}
			else if(fDistance > 0)
			{
				fListOffset += fDelta;
			}
			else
			{
				fListOffset -= fDelta;
			}

		}

		// Like the buttons, the back key does nothing while a scene loads.
		if(Input.GetKeyDown(KeyCode.Escape) && loadingLevelProgress == null)
		{
			OnClosePressed();
		}
	}
	
	/// <summary>
	/// Setting loadingLevelProgress makes OnGUI show progress and stops the back key from starting
	/// a second load.
	/// </summary>
	protected virtual void OnClosePressed()
	{
		loadingLevelProgress = Application.LoadLevelAsync("StartScreen");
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
		
		// Same key that Start reads, so each scene keeps its own page.
		PlayerPrefs.SetInt(Application.loadedLevelName + "_page_in_focus", nPageInFocus);
	}
	
	private void FocusOnPage(int nPage)
	{
		nPageInFocus = nPage;
		fListOffset = fListOptimalOffset = -nPageInFocus * (rectPageInFocus.width + fSpaceBetweenPages);
	}

	protected virtual void DrawCustomGUI()
	{
	}

	protected virtual bool ShouldDrawCloseButton()
	{
		return true;
	}
}
