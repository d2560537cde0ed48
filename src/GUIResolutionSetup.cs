/*
 * Offers window sizes to pick from, plus a final button for fullscreen at native resolution, and
 * every choice reloads StartScreen. The candidate table depends on GameVersion.FOR_SCREENSHOTS:
 * either device sizes with labels or an unlabelled series of 3:2 sizes from 480x320 to 2400x1600.
 * OnAwake keeps only the candidates that fit the current display, then calls base.OnAwake.
 */
using System.Collections.Generic;

using UnityEngine;

using I2.Loc;

public class GUIResolutionSetup : PagedFlowMenu
{
	private SelectableResolution[] possibleResolutions = GameVersion.FOR_SCREENSHOTS ?
		new SelectableResolution[] {
			new SelectableResolution { width = 960, height = 640, explanation = "iPhone 4 (3.5\"), Android phones" },
			new SelectableResolution { width = 1024, height = 768, explanation = "iPad 1, 2, mini 1" },
			new SelectableResolution { width = 1136, height = 640, explanation = "iPhone 5 (4\")" },
			new SelectableResolution { width = 1280, height = 800, explanation = "Mac, Android tablets 7\", 10\"" },
			new SelectableResolution { width = 1334, height = 750, explanation = "iPhone 6 (4.7\")" },
			new SelectableResolution { width = 2048, height = 1536, explanation = "iPad 3, mini 2" },
			new SelectableResolution { width = 2208, height = 1242, explanation = "iPhone 6 Plus (5.5\")" },
			new SelectableResolution { width = 1440, height = 900, explanation = "Mac" },
			new SelectableResolution { width = 2880, height = 1800, explanation = "Mac" },
			new SelectableResolution { width = 2732, height = 2048, explanation = "iPad Pro" },
		} : 
		new SelectableResolution[] {
			new SelectableResolution { width = 480, height = 320, },
			new SelectableResolution { width = 600, height = 400, },
			new SelectableResolution { width = 768, height = 512, },
			new SelectableResolution { width = 960, height = 640, },
			new SelectableResolution { width = 1200, height = 800, },
			new SelectableResolution { width = 1536, height = 1024, },
			new SelectableResolution { width = 1920, height = 1280, },
			new SelectableResolution { width = 2400, height = 1600, },
		};

	private List<SelectableResolution> selectableResolutions = new List<SelectableResolution>();

	protected override void OnAwake()
	{
		if (possibleResolutions.Length <= 0)
			Debug.LogError("possibleResolutions must not be empty!");

		// A size is kept only if both its width and height are at most the display's. On a
		// 1280x800 display the plain table keeps 480x320 through 1200x800, five entries, which
		// makes six buttons with fullscreen. If none fit, the first candidate is kept anyway.
		foreach (var resolution in possibleResolutions) 
		{
			if (resolution.width > Screen.currentResolution.width)
				continue;
			if (resolution.height > Screen.currentResolution.height)
				continue;
			selectableResolutions.Add (resolution);
		}
		if (selectableResolutions.Count == 0)
			selectableResolutions.Add (possibleResolutions [0]);

		base.OnAwake();
	}
	
	protected override int GetNumButtons()
	{
		// "native" resolution
		return selectableResolutions.Count + 1;
	}

	protected override void DrawButton(int nButton, Rect rectButton)
	{
		// Index Count, one past the last resolution, is the extra fullscreen button counted in
		// GetNumButtons.
		if (nButton == selectableResolutions.Count)
			DrawSelectNativeFullscreenButton(rectButton);
		else
			DrawSelectResolutionButton(nButton, rectButton);
	}

	private void DrawSelectNativeFullscreenButton(Rect rectButton)
	{
		if (GUIUtils.DrawButton(rectButton, LanguageUtils.Get("STR_FULLSCREEN"), CustomStyle.BTN_4_1))
		{
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
            GUIUtils.SetFullscreenAtNativeResolution();
			loadingLevelProgress = Application.LoadLevelAsync("StartScreen");
		}
	}
	
	private void DrawSelectResolutionButton(int nResolution, Rect rectButton)
	{
		int newWidth = selectableResolutions [nResolution].width;
		int newHeight = selectableResolutions [nResolution].height;
		// In the plain table explanation is null, which C# concatenation treats as empty, so the
		// text ends in a space, as in "960x640 ".
		string sText = string.Empty + newWidth + "x" + newHeight + " " +
			selectableResolutions[nResolution].explanation;
		if (GUIUtils.DrawButton(rectButton, sText, CustomStyle.BTN_4_1))
		{
            AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			// false asks for windowed mode at the chosen size.
			Screen.SetResolution(newWidth, newHeight, false);
			loadingLevelProgress = Application.LoadLevelAsync("StartScreen");
		}
	}

	protected override bool ShouldDrawCloseButton()
	{
		return false;
	}

	/// <summary>
	/// One candidate size; explanation is only display text and may be null.
	/// </summary>
	private struct SelectableResolution
	{
		public int width;
		public int height;
		public string explanation;
	}
}
