/*
 * Shows a conversation one line at a time through immediate-mode GUI, drawing the current line's
 * illustration, speech bubble and portrait along with prev, next, skip and exit buttons. Start
 * resets to the first line, lets the subclass fill the layout rects through SetupLayout, then
 * starts that line's voice-over. OnFrameStarted runs each time the index moves to another line.
 * Going past the last line, or skipping, calls OnCutsceneEnded, which stops audio and calls
 * SwitchToNextScene. Backing off the first line calls SwitchToPrevScene. Once loadingLevelProgress
 * is set, only the background and a loading bar are drawn.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public abstract class Cutscene : CheckedMonoBehaviour
{
    /// <summary>
    /// These flags are static, so one setting applies to every cutscene instance at once.
    /// </summary>
    public static bool IS_EXIT_ALLOWED = true;
    public static bool IS_SKIP_ALLOWED = false;
	public static bool SHOW_OK_IN_LAST_FRAME = false;

    public ConversationLine[] conversation;
    /// <summary>
    /// Index into conversation of the shown line; the frame switch methods keep it within 0 to
    /// Length - 1.
    /// </summary>
    private int nCurLine;

    protected Rect rectIllustration;
    protected Rect rectExit;
    protected Rect rectNext;
    protected Rect rectPrev;
    protected Rect rectSkip;
    protected Rect rectPortraitLeft;
    protected Rect rectPortraitRight;
    protected Rect rectSpeechLeft;
    protected Rect rectSpeechRight;
    protected Rect rectSpeech;
    protected Rect rectSpeechBg;
    protected Rect rectShadeDown;
    protected Rect rectSceneFrame;

    protected AsyncOperation loadingLevelProgress;

    protected abstract void SetupLayout();
    protected abstract void SwitchToNextScene();
    protected abstract void SwitchToPrevScene();
    protected abstract void ExitCutscene();

    private void Start()
    {
        if (conversation.Length == 0)
        {
            Debug.LogError("conversation has no lines!");
        }
        nCurLine = 0;
        // Set before SetupLayout, so a subclass layout can still replace it.
        rectExit = GUIUtils.MakeRect(0, 0, 48, 48);
        SetupLayout();
        // Plays the first line's voice-over; afterwards OnFrameStarted only runs when the index
        // changes.
        OnFrameStarted();
    }

    void OnGUI()
    {
        GUI.skin = Assets.Instance.guiSkin;

        // Drawn before the gate check, so the illustration stays visible behind a parental gate or
        // survey.
        DrawBg();

        // While either is shown, no text or buttons are drawn, so no cutscene input is handled.
        if (ParentalGate.IsShown() || UserSatisfactionSurvey.IsShown())
        {
            return;
        }

        if (loadingLevelProgress != null)
        {
            Popup.DrawLoadingLevelProgress(loadingLevelProgress);
            return;
        }

        if (IS_EXIT_ALLOWED && GUIUtils.DrawButton(rectExit, string.Empty, CustomStyle.BTN_CLOSE))
        {
            // Returning here skips the rest of this GUI pass after leaving.
            ExitCutscene();
            return;
        }

        DrawConversation();

		// For example, with 3 lines the last one is index 2.
		bool isCurLineLast = nCurLine == conversation.Length - 1;

        // Skip is hidden on the last line and in one-line conversations, where next already ends
        // the cutscene.
        if(IS_SKIP_ALLOWED && conversation.Length > 1 && !isCurLineLast)
		{
			if (GUIUtils.DrawButton(rectSkip, null, CustomStyle.BTN_SKIP))
			{
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
				OnCutsceneEnded();
			}
		}

        if (GUIUtils.DrawButton(rectPrev, null, CustomStyle.BTN_PREV))
        {
            AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
            SwitchToPrevFrame();
        }
		// On the last line, next ends the cutscene through SwitchToNextFrame;
		// SHOW_OK_IN_LAST_FRAME only changes the button's look to OK.
		if (GUIUtils.DrawButton(rectNext, null, isCurLineLast && SHOW_OK_IN_LAST_FRAME ? CustomStyle.BTN_OK : CustomStyle.BTN_NEXT))
        {
            AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
            SwitchToNextFrame();
        }
    }

    private void DrawBg()
    {
        var curLine = conversation[nCurLine];

        // A line without an illustration leaves this area undrawn.
        if (null != curLine.illustration)
        {
            GUI.DrawTexture(rectIllustration, curLine.illustration);
        }
    }

    private void DrawConversation()
    {
        var curLine = conversation[nCurLine];

        // A null or empty message draws neither bubble nor portrait, even if the line has a
        // portrait.
        if( curLine != null && curLine.message != null && curLine.message.Length > 0)
        {
            // The stored message goes through LanguageUtils.Get, and the returned text is what
            // gets drawn.
            string realMsg = LanguageUtils.Get(curLine.message);
            // Without a portrait, the text sits in rectSpeech over the wider rectSpeechBg; with
            // one, the background and text share a side rect.
            if (null == curLine.speakingPortrait)
            {
                GUI.DrawTexture(rectSpeechBg, Assets.Instance.texSpeechBg);
                GUIUtils.DrawLabel(rectSpeech, realMsg);
            }
            else
            {
                GUI.DrawTexture(curLine.showOnRight ? rectSpeechRight : rectSpeechLeft, Assets.Instance.texSpeechBg);
                GUIUtils.DrawLabel(curLine.showOnRight ? rectSpeechRight : rectSpeechLeft, realMsg);
            }

            if (null != curLine.speakingPortrait)
            {
                // Drawn after the bubble, so the portrait is on top where they overlap.
                GUI.DrawTexture(curLine.showOnRight ? rectPortraitRight : rectPortraitLeft, curLine.speakingPortrait);
            }
        }
    }

    private void SwitchToNextFrame()
    {
        nCurLine++;
        // For example, with Length 3, index 2 becomes 3, is set back to 2 and the cutscene ends;
        // the index stays valid for the draws that still run until the scene switches.
        if (nCurLine >= conversation.Length)
        {
            //that was the last frame
            nCurLine = conversation.Length - 1;//don't permit out of bounds
            OnCutsceneEnded();
        }
        else
        {
            OnFrameStarted();
        }
    }

    private void SwitchToPrevFrame()
    {
        // On the first line, prev leaves the cutscene instead of going below zero.
        if (nCurLine > 0)
        {
            nCurLine--;
            OnFrameStarted();
        }
        else
        {
			SwitchToPrevScene();
        }
    }

    private void OnCutsceneEnded()
    {
        GetComponent<AudioSource>().Stop();//make sure no narrator voice-over is playing
        // Audio is stopped first so a voice-over does not carry on into the next scene.
        SwitchToNextScene();
    }

    private void OnFrameStarted()
    {
        //if this frame has its own voice-over clip, stop the current voice-over and play it
        var curLine = conversation[nCurLine];
        // A line without its own clip leaves the earlier voice-over playing.
        if (null != curLine.audioVoiceover)
        {
            GetComponent<AudioSource>().Stop();
			AudioUtils.PlaySound(GetComponent<AudioSource>(), curLine.audioVoiceover, 5f);
        }
    }

    private void Update()
    {
        // The back key acts like the prev button, which on the first line leaves the cutscene. Like
        // the buttons, it does nothing while a gate or survey is shown or a scene loads.
        if (Input.GetKeyDown(KeyCode.Escape) && loadingLevelProgress == null && !ParentalGate.IsShown() && !UserSatisfactionSurvey.IsShown())
        {
            SwitchToPrevFrame();
        }
    }
}
