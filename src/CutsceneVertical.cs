/*
 * Fills Cutscene's layout rects for a tall screen: a centered square illustration at the top and
 * speech rects 150 * GUIScale.Scale high at the bottom edge.
 */
using UnityEngine;

public abstract class CutsceneVertical : Cutscene
{
    protected override void SetupLayout()
    {
        rectNext = GUIUtils.MakeRect(-48, -200, 48, 48);
        rectSkip = GUIUtils.MakeRect(-64, 0, 64, 32);
        rectPrev = GUIUtils.MakeRect(0, -200, 48, 48);

        // 110 * Scale is kept free below the square; for example, width 640, height 1136 and Scale
        // 2 give min(640, 916) = 640, so the square spans the full width.
        float boxSize = Mathf.Min(Screen.width, Screen.height - 110 * GUIScale.Scale);

        rectIllustration = new Rect((Screen.width - boxSize) / 2, 0, boxSize, boxSize);
        rectShadeDown = new Rect(0, Screen.height - 366 * GUIScale.Scale, Screen.width, 256 * GUIScale.Scale);
        rectPortraitLeft = GUIUtils.MakeRect(0, -128, 128, 128);
        rectPortraitRight = GUIUtils.MakeRect(-128, -128, 128, 128);
        rectSpeech = new Rect(8 * GUIScale.Scale, Screen.height - 150 * GUIScale.Scale, Screen.width - 16 * GUIScale.Scale, 150 * GUIScale.Scale);
        rectSpeechLeft = new Rect(128 * GUIScale.Scale, Screen.height - 150 * GUIScale.Scale, Screen.width - 136 * GUIScale.Scale, 150 * GUIScale.Scale);
        rectSpeechRight = new Rect(8 * GUIScale.Scale, Screen.height - 150 * GUIScale.Scale, Screen.width - 136 * GUIScale.Scale, 150 * GUIScale.Scale);
    }
}
