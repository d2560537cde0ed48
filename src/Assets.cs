/*
 * Holds the prefabs, textures, audio clips and voiceovers that scenes share, and hands them out
 * through the static Instance, which fetches the component through GetSingletonPrefabComponent
 * with the name "Assets". The guiSkin property copies globalGuiSkin with Instantiate on its first
 * read and then returns that same copy. Any change made through guiSkin therefore lands on the
 * copy and not on the shared skin asset.
 */
using UnityEngine;

/// <summary>
/// Stores all prefabs we instantiate at runtime and other game assets.
/// </summary>
public class Assets : SingletonPrefab
{
	public GUISkin globalGuiSkin;
	/// <summary>
	/// Stays null until guiSkin is first read.
	/// </summary>
	private GUISkin guiSkinClone;
	public GameObject prefabFloatingText;
	public GameObject prefabFloatingTexture;
	public GameObject prefabEffectLoading;

	// memory game
	public tk2dSprite cardMemoryFront;
	public tk2dSprite cardMemoryBack;
	public CardMemory cardMemory;
	public TimerDisplay prefabTimerDisplay;

	public Texture2D texShadeEven50;
	public Texture2D texShadeDown;
	public Texture2D texDotCurrent;
	public Texture2D texDotOther;
	public Texture2D texBgDialog;
	public Texture2D texSpeechBg;
	public Texture2D texSceneFrame;
	public GameObject prefabSceneFrame;
	public GameObject[] prefabsGameWonParticleEffects;
	public GameObject prefabFadeInOutEffect;

	public ParentalGate prefabParentalGate;
	public UserSatisfactionSurvey prefabUserSatisfactionSurvey;

	public AudioClip audioButtonPress;
	public AudioClip audioDialogBox;
	public AudioClip audioVictory;
	public AudioClip audioNewRound;

	public AudioClip audioWrongTap;
	public AudioClip[] audioCorrect;

	// Voiceovers
	public LocalizedRandomVoiceover voiceWrong;
	public LocalizedRandomVoiceover voiceVictory;

	public tk2dSprite[] sprites;
	public float spriteOnCardScale = 1f;

	public GUISkin guiSkin {
		get {
			// Unity's overloaded null comparison is also true for a destroyed object, so a
			// destroyed copy is made again on the next read.
			if (null == guiSkinClone) {
				guiSkinClone = (GUISkin)Instantiate(globalGuiSkin);
			}
			return guiSkinClone;
		}
	}

	public static Assets Instance {get{return GetSingletonPrefabComponent<Assets>("Assets");}}
}
