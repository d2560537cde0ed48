/*
 * Shows a rating prompt as an overlay object created from a prefab, kept as a static instance and
 * preserved across scene loads. Yes opens the rating link, No opens the feedback link, and the
 * close button only dismisses. Each of these destroys the object, and its OnDisable then clears
 * the instance so IsShown turns false.
 */
using System;
using UnityEngine;

public class UserSatisfactionSurvey : CheckedMonoBehaviour
{
	
	private static UserSatisfactionSurvey instance = null;

	
	private Rect rectYes;

	
	private Rect rectNo;

	
	private Rect rectClose;

	
	private float buttonWidth = 300f;

	
	private float buttonHeight = 40f;

	
	private static void Show()
	{
		if (null == UserSatisfactionSurvey.instance)
		{
			GameObject surveyObject = (GameObject)UnityEngine.Object.Instantiate(Assets.Instance.prefabUserSatisfactionSurvey.gameObject, Vector3.zero, Quaternion.identity);
			UserSatisfactionSurvey.instance = surveyObject.GetComponent<UserSatisfactionSurvey>();
			UnityEngine.Object.DontDestroyOnLoad(UserSatisfactionSurvey.instance.gameObject);
		}
	}

	
	/// <summary>
	/// The flag is stored right after Show, so later calls do nothing.
	/// </summary>
	public static void ShowOnce()
	{
		int hasShown = PlayerPrefs.GetInt("USER_SATISFACTION_SURVEY_HAS_SHOWN", 0);
		if (hasShown == 0)
		{
			UserSatisfactionSurvey.Show();
			PlayerPrefs.SetInt("USER_SATISFACTION_SURVEY_HAS_SHOWN", 1);
		}
	}

	
	/// <summary>
	/// This counts calls, not launches, so it must be called once per launch. The stored count
	/// starts at 1, so the fifth call sees 5 and shows the survey; the count keeps rising and never
	/// matches 5 again.
	/// </summary>
	public static void ShowOnceOnFifthLaunch()
	{
		int numLaunched = PlayerPrefs.GetInt("USER_SATISFACTION_SURVEY_NUM_LAUNCHED", 1);
		if (numLaunched == 5)
		{
			UserSatisfactionSurvey.Show();
		}
		numLaunched++;
		PlayerPrefs.SetInt("USER_SATISFACTION_SURVEY_NUM_LAUNCHED", numLaunched);
	}

	
	protected override void OnAwake()
	{
		base.OnAwake();
		// The buttons are stacked and centered on the dialog: No sits 30 scaled units above its
		// bottom, and Yes sits directly above No.
		this.rectYes = new Rect(Popup.RectBg.center.x - this.buttonWidth * 0.5f * GUIScale.Scale, Popup.RectBg.yMax - (2f * this.buttonHeight + 30f) * GUIScale.Scale, this.buttonWidth * GUIScale.Scale, this.buttonHeight * GUIScale.Scale);
		this.rectNo = new Rect(Popup.RectBg.center.x - this.buttonWidth * 0.5f * GUIScale.Scale, Popup.RectBg.yMax - (this.buttonHeight + 30f) * GUIScale.Scale, this.buttonWidth * GUIScale.Scale, this.buttonHeight * GUIScale.Scale);
		this.rectClose = new Rect(Popup.RectBg.xMin, Popup.RectBg.yMin, 48f * GUIScale.Scale, 48f * GUIScale.Scale);
	}

	
	private void OnDisable()
	{
		UserSatisfactionSurvey.instance = null;
	}

	
	public static bool IsShown()
	{
		return null != UserSatisfactionSurvey.instance;
	}

	
	private void OnGUI()
	{
		GUI.skin = Assets.Instance.guiSkin;
		// Depth -100 draws this above GUI with higher depth values, such as the tiled background.
		GUI.depth = -100;
		GUI.DrawTexture(Popup.RectBg, Assets.Instance.texBgDialog);
		GUIUtils.DrawLabelCentered(Popup.RectMessage, LanguageUtils.Get("STR_USER_SATISFACTION_SURVEY"));
		if (GUIUtils.DrawButton(this.rectYes, LanguageUtils.Get("STR_USER_SATISFACTION_SURVEY_YES"), CustomStyle.BTN_4_1))
		{
			// Destroy takes effect after the current frame, so the rest of this OnGUI call still
			// runs.
			UnityEngine.Object.Destroy(base.gameObject);
			WebLinks.RateGame();
		}
		if (GUIUtils.DrawButton(this.rectNo, LanguageUtils.Get("STR_USER_SATISFACTION_SURVEY_NO"), CustomStyle.BTN_4_1))
		{
			UnityEngine.Object.Destroy(base.gameObject);
			WebLinks.SendFeedback();
		}
		if (GUIUtils.DrawButton(this.rectClose, string.Empty, CustomStyle.BTN_CLOSE))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
