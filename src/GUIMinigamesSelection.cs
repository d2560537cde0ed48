using UnityEngine;

/// <summary>
/// The minigames menu: one button per minigame scene, captioned by the key "STR_" + scene name.
/// </summary>
public class GUIMinigamesSelection : FlowMenu
{
	private static readonly string[] minigameScenes = {
		"GameMemory",
		"GameSchulteTable",
		"GameCorrectionTask",
		"GameRecallSubsetGenerated",
		"GameRecallSubsetPredefined",
		"GameDragIntoBuckets",
		"GameRecallBuckets",
		"GameReaction",
	};

	protected override int GetNumButtons()
	{
		return minigameScenes.Length;
	}

	protected override void DrawButton(int nButton, Rect rectButton)
	{
		if (GUIUtils.DrawButton(rectButton, LanguageUtils.Get("STR_" + minigameScenes[nButton]), CustomStyle.BTN_4_1))
		{
			// Releasing a button at the end of a drag must not open the minigame.
			if (touchScreen.bIsDragging)
				return;
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			loadingLevelProgress = Application.LoadLevelAsync(minigameScenes[nButton]);
		}
	}
}
