/*
 * Lists the languages from Language.GetLanguages() as buttons ordered by marketingRank; pressing
 * one switches the language, re-aligns text for its direction and loads StartScreen.
 */
using System.Collections.Generic;

using UnityEngine;

using I2.Loc;
using System;

public class GUILanguageSetup : PagedFlowMenu
{
	private List<string> selectableLanguages;

	protected override void OnAwake()
	{
		if (selectableLanguages == null)
		{
			selectableLanguages = new List<string>(Language.GetLanguages());
			selectableLanguages.Sort(
				delegate(string lang1, string lang2)
			{
				// Languages missing from LanguageUtils.Languages get rank 1000000 and sort after
				// every listed one; List.Sort is not stable, so equal ranks may come out in any
				// order.
				int marketingRank1 = 1000000;
				int marketingRank2 = 1000000;

                if (LanguageUtils.Languages.ContainsKey(lang1))
					marketingRank1 = LanguageUtils.Languages[lang1].marketingRank;
                if (LanguageUtils.Languages.ContainsKey(lang2))
					marketingRank2 = LanguageUtils.Languages[lang2].marketingRank;
				return marketingRank1 - marketingRank2;
			});
		}
		if (selectableLanguages.Count <= 0)
			Debug.LogError("supportedLanguages must not be empty!");
		
		base.OnAwake();
	}

	protected override int GetNumButtons()
	{
		return selectableLanguages.Count;
	}

	protected override void DrawButton(int nButton, Rect rectButton)
	{
		if (GUIUtils.DrawButton(rectButton, LanguageUtils.Languages[selectableLanguages[nButton]].IndigenousName, CustomStyle.BTN_4_1))
		{
			// A press that ends a drag is ignored, so swiping across the buttons does not pick a
			// language.
			if (touchScreen.bIsDragging)
				return;
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
			Language.SwitchLanguage(selectableLanguages[nButton]);
			GUIUtils.AdjustFontAlignmentForCurLanguage();
			loadingLevelProgress = Application.LoadLevelAsync("StartScreen");
		}
	}

	protected override bool ShouldDrawCloseButton()
	{
		return false;
	}
}
