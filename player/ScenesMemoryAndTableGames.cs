// The scenes of the memory and table minigames: memory, Schulte table and correction task, each a
// game camera with its fields set as the editor would, plus the sprites and prefabs the game
// expects (blank placeholder art; the pictures are those of the Assets prefab).
using UnityEngine;

public static partial class Scenes
{
	static tk2dSprite prefabTableTile;
	static tk2dSprite prefabSpriteToMarkBg;
	static Picture[] prefabsMemoryPictures;

	static void RegisterMemoryAndTableGames()
	{
		Engine.RegisterScene("GameMemory", BuildMemory);
		Engine.RegisterScene("GameSchulteTable", BuildSchulteTable);
		Engine.RegisterScene("GameCorrectionTask", BuildCorrectionTask);
	}

	/// <summary>
	/// The prefabs of these scenes, made once: the table tile (with a collider, so a tap on a tile
	/// counts), the frame behind the correction task's target, and one memory Picture per shared
	/// picture sprite.
	/// </summary>
	static void MakeMemoryAndTableGamesPrefabs()
	{
		if (prefabTableTile != null) {
			return;
		}
		Engine.BuildingPrefabs = true;
		var art = tk2dSpriteCollectionData.CreateBlank("Tables", new string[] { "tile", "frame" }, 0.5f, 0.5f);
		prefabTableTile = MakeSprite("TileBg", art, 0, Vector3.zero);
		prefabSpriteToMarkBg = new GameObject("SpriteToMarkBg").AddComponent<tk2dSprite>();
		prefabSpriteToMarkBg.SetSprite(art, 1);
		var sprites = Assets.Instance.sprites;
		prefabsMemoryPictures = new Picture[sprites.Length];
		for (int i = 0; i < sprites.Length; ++i) {
			var picture = new GameObject("Picture" + sprites[i].name).AddComponent<Picture>();
			var sprite = MakeSprite(sprites[i].name, sprites[i].Collection, sprites[i].spriteId, Vector3.zero);
			sprite.transform.parent = picture.transform;
			picture.sprites = new tk2dSprite[] { sprite };
			prefabsMemoryPictures[i] = picture;
		}
		Engine.BuildingPrefabs = false;
	}

	static void BuildMemory()
	{
		MakeMemoryAndTableGamesPrefabs();
		var game = MakeGameCamera<GameMemory>();
		game.numCards = 8;
		game.numColumns = 4;
		game.audioFlipCard = new AudioClip("flip_card");
		game.audioWrongPair = new AudioClip("wrong_pair");
		game.prefabsPictures = prefabsMemoryPictures;
		game.instructions = "STR_MEMORY_INSTRUCTIONS";
		game.explanationGamePurpose = "STR_MEMORY_PURPOSE";
		game.explanationTip = "STR_MEMORY_TIP";
	}

	static void BuildSchulteTable()
	{
		MakeMemoryAndTableGamesPrefabs();
		var game = MakeGameCamera<GameSchulteTable>();
		game.columns = 3;
		game.rows = 2;
		game.prefabTileBg = prefabTableTile;
		var sprites = Assets.Instance.sprites;
		game.spritesCorrectSequence = new GameObject[game.columns * game.rows];
		for (int i = 0; i < game.spritesCorrectSequence.Length; ++i) {
			var picture = sprites[i % sprites.Length];
			game.spritesCorrectSequence[i] = MakeSprite(picture.name, picture.Collection, picture.spriteId, Vector3.zero).gameObject;
		}
		game.showInstructionPopupAtStart = true;
		game.instructions = "STR_SCHULTE_TABLE_INSTRUCTIONS";
		game.explanationGamePurpose = "STR_SCHULTE_TABLE_PURPOSE";
		game.explanationTip = "STR_SCHULTE_TABLE_TIP";
	}

	static void BuildCorrectionTask()
	{
		MakeMemoryAndTableGamesPrefabs();
		MakeRecallBucketAndReactionPrefabs();
		var game = MakeGameCamera<GameCorrectionTask>();
		game.columns = 4;
		game.rows = 3;
		// Narrower than the default, so the target's frame left of the table stays on screen.
		game.fieldMaxWidth = 2.2f;
		game.prefabTileBg = prefabTableTile;
		game.prefabSprites = Assets.Instance.sprites;
		game.prefabSpriteToMark = game.prefabSprites[0];
		game.pickRandomSpriteToMark = true;
		game.prefabSpriteToMarkBg = prefabSpriteToMarkBg;
		game.prefabSpriteHighlight = prefabSpriteHighlight.GetComponent<tk2dSprite>();
		game.instructions = "STR_CORRECTION_TASK_INSTRUCTIONS";
		game.explanationGamePurpose = "STR_CORRECTION_TASK_PURPOSE";
		game.explanationTip = "STR_CORRECTION_TASK_TIP";
	}
}
