/*
 * Puts a sum of two random numbers between the user and an external link, and opens the URL only
 * after the correct reply is tapped. One gate at a time is kept in a static field. It is created
 * from a prefab on demand and cleared in OnDisable, so IsShown turns false once the gate is
 * destroyed. A wrong reply plays a sound and draws a new task; the close button destroys the gate
 * without opening anything.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ParentalGate : CheckedMonoBehaviour
{
	public static bool IS_ENABLED = !GameVersion.DEMO;
	
	private static ParentalGate instance = null;
	
	/// <summary>
	/// With IS_ENABLED false the URL opens at once. A call while a gate is already up reuses it and
	/// replaces its URL, text and task.
	/// </summary>
	public static void OpenURLWithExplanation(string url, string explanation)
	{		
		if(!IS_ENABLED)
		{
			Application.OpenURL(url);
			return;
		}
		
		if(null == instance)
		{
			instance = (Instantiate(Assets.Instance.prefabParentalGate.gameObject) as GameObject).GetComponent<ParentalGate>();
		}

		instance.ShowNumbersTaskForURLWithExplanation(url, explanation);
	}
	
    public static bool IsShown()
    {
        return null != instance;
    }
	
	private const int NUM_REPLIES = 5;
	private const int MAX_BUTTONS_IN_ROW = 5;
	
	private float relBtnSpacing = 0.1f;
	
	private Rect[] rectReplies;
	
	/// <summary>
	/// Random.Range on ints excludes its upper bound, so each number is 11 to 23 and the correct
	/// sum is 22 to 46.
	/// </summary>
	private const int MIN_NUMBER_IN_MATH_TASK = 11;
	private const int MAX_NUMBER_IN_MATH_TASK = 24;
	
	private int number1, number2;
	private int correctReply;
	
	private string url;
    private string explanation;
	
	private string mathTask;
	
	private int[] replies;

    private Rect rectClose;
	
	protected override void OnAwake()
	{
        base.OnAwake();

		// With buttons w wide and gaps of 0.1w, the row of five is 5.4w wide, starts 2.7w left of
		// the screen centre, and has its bottom on Popup.RectBtnCenter's bottom edge.
		int nButtonsInRow = Mathf.Min(MAX_BUTTONS_IN_ROW, NUM_REPLIES);
		// The replies are always laid out in one row.
		int nRows = 1;
		
		float fBtnWidth = Popup.RectBtnCenter.width;
        float fSpaceBtns = fBtnWidth * relBtnSpacing;
		float fTotalWidth = fBtnWidth * nButtonsInRow + fSpaceBtns * (nButtonsInRow - 1);
		
		float fBtnHeight = Popup.RectBtnCenter.height;
		float fTotalHeight = fBtnHeight * nRows + fBtnHeight * relBtnSpacing * (nRows - 1);
		
		float fTotalLeft = Screen.width * 0.5f - fTotalWidth * 0.5f;
		float fTotalTop = Popup.RectBtnCenter.yMax - fTotalHeight;

		rectReplies = new Rect[NUM_REPLIES];
		
		for(int i = 0; i < NUM_REPLIES; ++i)
		{
			int nRow = i / nButtonsInRow;
			int nColumn = i % nButtonsInRow;
			
			float fLeft = fTotalLeft + nColumn * fBtnWidth + (nColumn * fBtnWidth * relBtnSpacing);
			float fTop = fTotalTop + nRow * fBtnHeight + (nRow * fBtnHeight * relBtnSpacing);

			rectReplies[i] = new Rect(fLeft, fTop, fBtnWidth, fBtnHeight);
		}

        rectClose = new Rect(Popup.RectBg.xMin, Popup.RectBg.yMin, 48 * GUIScale.Scale, 48 * GUIScale.Scale);
	}
	
	/// <summary>
	/// Destroy disables the object first, so clearing here lets the next OpenURLWithExplanation
	/// build a fresh gate.
	/// </summary>
	private void OnDisable()
	{
		instance = null;
	}
	
	private void ShowNumbersTaskForURLWithExplanation(string url, string explanation)
	{
		this.url = url;
        this.explanation = explanation;
		GenerateMathTask();
	}
	
	private void GenerateMathTask()
	{	
		number1 = UnityEngine.Random.Range(MIN_NUMBER_IN_MATH_TASK, MAX_NUMBER_IN_MATH_TASK);
		number2 = UnityEngine.Random.Range(MIN_NUMBER_IN_MATH_TASK, MAX_NUMBER_IN_MATH_TASK);
		
		correctReply = number1 + number2;
		
		mathTask = "" + number1 + " + " + number2 + " = ?";
		
		replies = new int[NUM_REPLIES];

		EnsureCorrectReplyIsntDefaultValue();
		PutCorrectReplyIntoRandomButton();
		PutRandomWrongRepliesIntoOtherButtons();
	}

	private void EnsureCorrectReplyIsntDefaultValue()
	{
		// otherwise we might put it into a button that isn't the correct reply
		if(0 == correctReply)
		{
			// just a valid, but definitely wrong reply
			for(int i = 0; i < replies.Length; ++i)
			{
				replies[i] = -1;
			}
		}
	}

	private void PutCorrectReplyIntoRandomButton()
	{
		replies[UnityEngine.Random.Range(0, replies.Length)] = correctReply;
	}

	/// <summary>
	/// Draws from 22 to 47 until it gets a value not already in the array, so all five buttons
	/// differ; for 13 + 20 = 33, no wrong button can show 33.
	/// </summary>
	private void PutRandomWrongRepliesIntoOtherButtons()
	{
		int correctReplyIndex = System.Array.IndexOf(replies, correctReply);
		for(int i = 0; i < replies.Length; ++i)
		{
			if(correctReplyIndex == i)
			{
				continue;
			}
			bool done = false;
			while(!done)
			{
				int wrongReply = UnityEngine.Random.Range(MIN_NUMBER_IN_MATH_TASK + MIN_NUMBER_IN_MATH_TASK, MAX_NUMBER_IN_MATH_TASK + MAX_NUMBER_IN_MATH_TASK);
				if(-1 == System.Array.IndexOf(replies, wrongReply))
				{
					replies[i] = wrongReply;
					done = true;
				}
			}
		}
	}


	/// <summary>
	/// The header is drawn after its button, so after a wrong tap the same frame already shows the
	/// new task's replies.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin = Assets.Instance.guiSkin;
		GUI.depth = -100;

        GUI.DrawTexture(Popup.RectBg, Assets.Instance.texBgDialog);
		GUIUtils.DrawLabelCentered(Popup.RectMessage, explanation + "\n\n" + mathTask);

		for(int i = 0; i < replies.Length; ++i)
		{
			if(GUIUtils.DrawButton(rectReplies[i], "", CustomStyle.BTN_1_1))
			{
				if(replies[i] == correctReply)
				{
					Destroy(gameObject);
					Application.OpenURL(url);
				}
				else
				{
					AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
					GenerateMathTask();
				}
			}
			GUIUtils.DrawHeader(rectReplies[i], "" + replies[i]);
		}

        if(GUIUtils.DrawButton(rectClose, "", CustomStyle.BTN_CLOSE))
		{
			Destroy(gameObject);
		}
	}
}
