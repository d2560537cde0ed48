/*
 * Fills Cutscene's layout rects for a wide screen: a centered square illustration from the top
 * edge, and speech rects along the bottom strip scaled by GUIScale.Scale.
 */
using UnityEngine;

public abstract class CutsceneHorizontal : Cutscene
{
    protected override void SetupLayout()
    {
        rectNext = GUIUtils.MakeRect(-64, -64, 64, 64);
        rectSkip = GUIUtils.MakeRect(-64, 0, 64, 32);
        rectPrev = GUIUtils.MakeRect(0, -64, 64, 64);

        // The square leaves a strip of 20 * Scale below, e.g. height 768 with Scale 2 gives 728.
        float boxSize = Mathf.Min(Screen.width, Screen.height - 20 * GUIScale.Scale);

        // The x offset centers the square; for example, width 1024 with boxSize 728 gives x 148.
        rectIllustration = new Rect((Screen.width - boxSize) / 2, 0, boxSize, boxSize);
        rectShadeDown = new Rect(0, Screen.height - 80 * GUIScale.Scale, Screen.width, 80 * GUIScale.Scale);
        rectPortraitLeft = GUIUtils.MakeRect(0, -128, 128, 128);
        rectPortraitRight = GUIUtils.MakeRect(-128, -128, 128, 128);
        rectSpeech = new Rect(80 * GUIScale.Scale, Screen.height - 50 * GUIScale.Scale, Screen.width - 160 * GUIScale.Scale, 45 * GUIScale.Scale);
        rectSpeechBg = new Rect(56 * GUIScale.Scale, Screen.height - 60 * GUIScale.Scale, Screen.width - 114 * GUIScale.Scale, 56 * GUIScale.Scale);
        // The left-portrait bubble starts 128 * Scale in, matching the portrait size passed to
        // MakeRect; both side bubbles are 136 * Scale narrower than the screen, e.g. Scale 2 and
        // width 1024 give x 256 and width 752.
        rectSpeechLeft = new Rect(128 * GUIScale.Scale, Screen.height - 60 * GUIScale.Scale, Screen.width - 136 * GUIScale.Scale, 60 * GUIScale.Scale);
        rectSpeechRight = new Rect(8 * GUIScale.Scale, Screen.height - 60 * GUIScale.Scale, Screen.width - 136 * GUIScale.Scale, 60 * GUIScale.Scale);
    }
}
