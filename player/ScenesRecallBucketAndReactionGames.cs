// The scenes of the recall, bucket and reaction minigames: recall subset (generated and
// predefined), drag into buckets, recall buckets and reaction, each a game camera with its fields
// set as the editor would, plus the sprites the game expects in the scene (blank placeholder art).
using UnityEngine;

public static partial class Scenes
{
	static SpriteHighlight prefabSpriteHighlight;
	static GameObject prefabReqSpriteBg;

	static void RegisterRecallBucketAndReactionGames()
	{
		Engine.RegisterScene("GameRecallSubsetGenerated", BuildRecallSubsetGenerated);
		Engine.RegisterScene("GameRecallSubsetPredefined", BuildRecallSubsetPredefined);
		Engine.RegisterScene("GameDragIntoBuckets", BuildDragIntoBuckets);
		Engine.RegisterScene("GameRecallBuckets", BuildRecallBuckets);
		Engine.RegisterScene("GameReaction", BuildReaction);
	}

	/// <summary>
	/// The prefabs of these scenes, made once: the highlight frame (a sprite without a collider, so
	/// taps go through to the picture) and the background of the reaction game's required sprite.
	/// </summary>
	static void MakeRecallBucketAndReactionPrefabs()
	{
		if (prefabSpriteHighlight != null) {
			return;
		}
		Engine.BuildingPrefabs = true;
		prefabSpriteHighlight = MakePlainSprite("SpriteHighlight", 0.5f, 0.5f).gameObject.AddComponent<SpriteHighlight>();
		prefabReqSpriteBg = MakePlainSprite("ReqSpriteBg", 0.6f, 0.6f).gameObject;
		Engine.BuildingPrefabs = false;
	}

	static void SetRecallSubsetFields(GameRecallSubset game)
	{
		game.subsetDisplayInstructions = "STR_RECALL_SUBSET_MEMORIZE";
		game.fullSetDisplayInstructions = "STR_RECALL_SUBSET_FIND";
		game.explanationGamePurpose = "STR_RECALL_SUBSET_PURPOSE";
		game.explanationTip = "STR_RECALL_SUBSET_TIP";
		game.prefabSpriteHighlight = prefabSpriteHighlight;
	}

	static void BuildRecallSubsetGenerated()
	{
		MakeRecallBucketAndReactionPrefabs();
		var game = MakeGameCamera<GameRecallSubsetGenerated>();
		SetRecallSubsetFields(game);
		game.takeCommonSpritesSet = true;
		game.spritesPopulationForRandomPick = new tk2dSprite[0];
		game.fullSetSize = 6;
		game.correctSubsetSize = 3;
	}

	static void BuildRecallSubsetPredefined()
	{
		MakeRecallBucketAndReactionPrefabs();
		var game = MakeGameCamera<GameRecallSubsetPredefined>();
		SetRecallSubsetFields(game);
		string[] names = { "Apple", "Ball", "Cat", "Drum", "Fish", "Kite" };
		var collection = tk2dSpriteCollectionData.CreateBlank("RecallPictures", names, 0.5f, 0.5f);
		var sprites = new tk2dSprite[names.Length];
		for (int i = 0; i < names.Length; ++i) {
			sprites[i] = MakeSprite(names[i], collection, i, new Vector3(-1.25f + 0.5f * i, 0.2f, 0));
		}
		game.predefinedCorrectSubset = new tk2dSprite[] { sprites[0], sprites[2], sprites[4] };
		game.predefinedDistracting = new tk2dSprite[] { sprites[1], sprites[3], sprites[5] };
	}

	/// <summary>
	/// Pictures in a row at the top, buckets in a row below; picture i belongs to bucket
	/// bucketOfSprite[i] (the last bucket is a spare). A background with a collider lies behind
	/// them, so a dragged picture follows the touch over empty space too.
	/// </summary>
	static void MakeBucketsScene(GameDragIntoBuckets game, string prefix)
	{
		string[] names = { "Hat", "Shoe", "Glove" };
		int[] bucketOfSprite = { 2, 0, 1 };
		var pictures = tk2dSpriteCollectionData.CreateBlank(prefix + "Pictures", names, 0.4f, 0.4f);
		var bucketArt = tk2dSpriteCollectionData.CreateBlank(prefix + "Buckets", new string[] { "bucket" }, 0.5f, 0.5f);
		MakeSprite("Background", tk2dSpriteCollectionData.CreateBlank(prefix + "Background", new string[] { "bg" }, 3.6f, 2.4f), 0, new Vector3(0, 0.2f, 1));
		game.buckets = new tk2dSprite[4];
		for (int i = 0; i < game.buckets.Length; ++i) {
			game.buckets[i] = MakeSprite("Bucket" + (i + 1), bucketArt, 0, new Vector3(-0.9f + 0.6f * i, -0.3f, 0));
		}
		game.solution = new GameDragIntoBuckets.PlacementInBucket[names.Length];
		for (int i = 0; i < names.Length; ++i) {
			game.solution[i] = new GameDragIntoBuckets.PlacementInBucket {
				sprite = MakeSprite(names[i], pictures, i, new Vector3(-0.8f + 0.8f * i, 0.7f, 0)),
				bucket = game.buckets[bucketOfSprite[i]]
			};
		}
		game.prefabSpriteHighlight = prefabSpriteHighlight;
	}

	static void BuildDragIntoBuckets()
	{
		MakeRecallBucketAndReactionPrefabs();
		var game = MakeGameCamera<GameDragIntoBuckets>();
		MakeBucketsScene(game, "Drag");
		game.instructions = "STR_DRAG_INTO_BUCKETS_INSTRUCTIONS";
		game.explanationGamePurpose = "STR_DRAG_INTO_BUCKETS_PURPOSE";
		game.explanationTip = "STR_DRAG_INTO_BUCKETS_TIP";
	}

	static void BuildRecallBuckets()
	{
		MakeRecallBucketAndReactionPrefabs();
		var game = MakeGameCamera<GameRecallBuckets>();
		MakeBucketsScene(game, "Recall");
		game.randomizeSolution = true;
		game.instructionToMemorize = "STR_RECALL_BUCKETS_MEMORIZE";
		game.instructionToRecall = "STR_RECALL_BUCKETS_RECALL";
		game.explanationGamePurpose = "STR_RECALL_BUCKETS_PURPOSE";
		game.explanationTip = "STR_RECALL_BUCKETS_TIP";
	}

	static void BuildReaction()
	{
		MakeRecallBucketAndReactionPrefabs();
		var game = MakeGameCamera<GameReaction>();
		var button = tk2dSpriteCollectionData.CreateBlank("AlertButton", new string[] { "alert" }, 0.5f, 0.5f);
		game.alertButton = MakeSprite("AlertButton", button, 0, new Vector3(1.2f, 0.2f, 0)).gameObject;
		game.prefabReqSpriteBg = prefabReqSpriteBg;
		game.instructions = "STR_REACTION_INSTRUCTIONS";
		game.explanationGamePurpose = "STR_REACTION_PURPOSE";
		game.explanationTip = "STR_REACTION_TIP";
	}
}
