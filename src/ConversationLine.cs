/*
 * One serializable conversation line: message text with an optional portrait and its side, an
 * optional illustration and an optional voice-over.
 */
using System;
using UnityEngine;

[Serializable]
public class ConversationLine
{
    [CanBeNull]
    public Texture2D speakingPortrait;
    public bool showOnRight;

    public string message;

    [CanBeNull]
    public Texture2D illustration;

    [CanBeNull]
    public AudioClip audioVoiceover;
}
