// The `Assets` prefab (what the editor's Resources/Assets.prefab holds): a skin with one style per
// CustomStyle, blank textures, named clips, the prefabs the game instantiates and the picture
// sprites, registered under Resources as "Assets".
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Every object below is made while Engine.BuildingPrefabs is true. The flag is cleared again
	/// before the root object is registered under Resources as "Assets".
	/// </summary>
	static void RegisterAssets()
	{
		Engine.BuildingPrefabs = true;
		var gameObject = new GameObject("Assets");
		var assets = gameObject.AddComponent<Assets>();
		assets.globalGuiSkin = MakeSkin();
		assets.prefabFloatingText = new GameObject("FloatingText");
		assets.prefabFloatingText.AddComponent<GUIText>();
		assets.prefabFloatingTexture = new GameObject("FloatingTexture");
		assets.prefabFloatingTexture.AddComponent<GUITexture>();
		assets.prefabEffectLoading = MakePlainSprite("EffectLoading", 0.5f, 0.5f).gameObject;

		// Both cards share one 1x1 collection: sprite id 0 is the front and id 1 the back, and
		// MakeSprite gives each a BoxCollider of that size.
		var cards = tk2dSpriteCollectionData.CreateBlank("Cards", new string[] { "card_front", "card_back" }, 1, 1);
		assets.cardMemoryFront = MakeSprite("CardFront", cards, 0, Vector3.zero);
		assets.cardMemoryBack = MakeSprite("CardBack", cards, 1, Vector3.zero);
		assets.cardMemory = new GameObject("CardMemory").AddComponent<CardMemory>();
		assets.prefabTimerDisplay = new GameObject("TimerDisplay").AddComponent<TimerDisplay>();
		assets.prefabTimerDisplay.texTimeDisplayBg = MakeTexture("texTimeDisplayBg");

		assets.texShadeEven50 = MakeTexture("texShadeEven50");
		assets.texShadeDown = MakeTexture("texShadeDown");
		assets.texDotCurrent = MakeTexture("texDotCurrent");
		assets.texDotOther = MakeTexture("texDotOther");
		assets.texBgDialog = MakeTexture("texBgDialog");
		assets.texSpeechBg = MakeTexture("texSpeechBg");
		assets.texSceneFrame = MakeTexture("texSceneFrame");
		assets.prefabSceneFrame = MakePlainSprite("SceneFrame", 3.6f, 2.6f).gameObject;
		// There are two effects, with 8 and 16 stars, and each MakeStarsEffect call builds its own
		// star prefab.
		assets.prefabsGameWonParticleEffects = new GameObject[] { MakeStarsEffect("StarsEffect", 8), MakeStarsEffect("ManyStarsEffect", 16) };
		var fade = new GameObject("FadeInOutEffect").AddComponent<FadeInOutEffect>();
		// The 20x20 shade comes from MakePlainSprite, so it carries no collider.
		fade.prefabShade = MakePlainSprite("Shade", 20, 20).gameObject;
		assets.prefabFadeInOutEffect = fade.gameObject;

		assets.prefabParentalGate = new GameObject("ParentalGate").AddComponent<ParentalGate>();
		assets.prefabUserSatisfactionSurvey = new GameObject("UserSatisfactionSurvey").AddComponent<UserSatisfactionSurvey>();

		assets.audioButtonPress = new AudioClip("audioButtonPress");
		assets.audioDialogBox = new AudioClip("audioDialogBox");
		assets.audioVictory = new AudioClip("audioVictory");
		assets.audioNewRound = new AudioClip("audioNewRound");
		assets.audioWrongTap = new AudioClip("audioWrongTap");
		assets.audioCorrect = new AudioClip[] { new AudioClip("audioCorrect1"), new AudioClip("audioCorrect2") };
		assets.voiceWrong = MakeRandomVoiceover("voiceWrong");
		assets.voiceVictory = MakeRandomVoiceover("voiceVictory");

		// Sprite i of the collection and assets.sprites[i] follow this array, so index 0 is
		// "Apple". The game scenes read these sprites by index, and the correction task marks
		// sprites[0].
		string[] pictures = { "Apple", "Ball", "Car", "Duck", "Fish", "House", "Kite", "Star" };
		var collection = tk2dSpriteCollectionData.CreateBlank("Pictures", pictures, 0.5f, 0.5f);
		assets.sprites = new tk2dSprite[pictures.Length];
		for (int i = 0; i < pictures.Length; ++i) {
			assets.sprites[i] = MakeSprite(pictures[i], collection, i, Vector3.zero);
		}
		Engine.BuildingPrefabs = false;
		Engine.RegisterResource("Assets", gameObject);
	}

	/// <summary>
	/// One style per CustomStyle, in its order, named after it: headers bigger, labels left.
	/// </summary>
	static GUISkin MakeSkin()
	{
		var skin = new GUISkin { name = "GUISkin" };
		// Style i is named after the i-th enum name. The enum's values run from 0 with no gaps, so
		// the style for value n sits at customStyles[n].
		var names = Enum.GetNames(typeof(CustomStyle));
		var styles = new GUIStyle[names.Length];
		for (int i = 0; i < names.Length; ++i) {
			// Only LABEL and LABEL_SHADE are left aligned; LABEL_CENTERED and LABEL_CENTERED_SHADE
			// stay centred like the buttons. HEADER, HEADER_SHADE and HEADER_WHITE get size 24 and
			// the rest 16, each with 4 pixels of padding left and right and 2 above and below.
			bool isLabel = names[i] == "LABEL" || names[i] == "LABEL_SHADE";
			styles[i] = new GUIStyle {
				name = names[i],
				fontSize = names[i].StartsWith("HEADER") ? 24 : 16,
				padding = new RectOffset(4, 4, 2, 2),
				alignment = isLabel ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter
			};
		}
		skin.customStyles = styles;
		return skin;
	}

	/// <summary>
	/// A blank texture named after the field it fills.
	/// </summary>
	static Texture2D MakeTexture(string name)
	{
		// Every texture is a 64x64 blank, and the name is all that distinguishes them.
		return new Texture2D(64, 64) { name = name };
	}

	/// <summary>
	/// A sprite without a collider (frames, shades, effects), so taps pass through it.
	/// </summary>
	static tk2dSprite MakePlainSprite(string name, float width, float height)
	{
		var sprite = new GameObject(name).AddComponent<tk2dSprite>();
		// Each call makes its own one-sprite collection named after the sprite and sized width by
		// height, so no two plain sprites share a collection.
		sprite.SetSprite(tk2dSpriteCollectionData.CreateBlank(name, new string[] { name }, width, height), 0);
		return sprite;
	}

	/// <summary>
	/// A RandomObjectSpawner of animated Effect2D stars.
	/// </summary>
	static GameObject MakeStarsEffect(string name, int count)
	{
		// The star is a plain sprite, so spawned stars take no taps; its three animation frames
		// are blank textures.
		var star = MakePlainSprite("EffectStar", 0.2f, 0.2f).gameObject.AddComponent<Effect2D>();
		star.texFrames = new Texture2D[] { MakeTexture("texStar1"), MakeTexture("texStar2"), MakeTexture("texStar3") };
		var spawner = new GameObject(name).AddComponent<RandomObjectSpawner>();
		spawner.prefabWhatToSpawn = star.gameObject;
		spawner.numToSpawn = count;
		spawner.maxRangeFromCenter = 1;
		return spawner.gameObject;
	}

	/// <summary>
	/// Voiceover clips for each language of the string table.
	/// </summary>
	static LocalizedRandomVoiceover MakeRandomVoiceover(string name)
	{
		var voice = new GameObject(name).AddComponent<LocalizedRandomVoiceover>();
		// Clip names join the field name, the language and a counter, e.g. "voiceWrong_EN_1".
		// English and Russian get two clips each, Japanese one.
		voice.EN = new AudioClip[] { new AudioClip(name + "_EN_1"), new AudioClip(name + "_EN_2") };
		voice.RU = new AudioClip[] { new AudioClip(name + "_RU_1"), new AudioClip(name + "_RU_2") };
		voice.JA = new AudioClip[] { new AudioClip(name + "_JA_1") };
		return voice;
	}
}
