// The scenes of the player: what the engine's editor would have saved, built in code. Each part
// registers its builders with the engine stand-in.
using System;
using UnityEngine;

public static partial class Scenes
{
	static bool isRegistered;

	/// <summary>
	/// Registers the Assets prefab under Resources and one builder per scene, and points the
	/// remote config at the address in the CONFIG_WEBSITE setting (this machine by default).
	/// </summary>
	public static void Register()
	{
		ConfigLoader.CONFIG_WEBSITE = Environment.GetEnvironmentVariable("CONFIG_WEBSITE") ?? "http://127.0.0.1:8000/gameconfig/";
		if (isRegistered) {
			return;
		}
		isRegistered = true;
		RegisterAssets();
		RegisterMenus();
		RegisterMemoryAndTableGames();
		RegisterRecallBucketAndReactionGames();
	}

	/// <summary>
	/// A minigame scene's camera object: Camera at z -10, AudioSource, TouchScreen, the game and
	/// GamePointer. The caller sets the game's fields as the editor would.
	/// </summary>
	public static T MakeGameCamera<T>() where T : Game
	{
		var camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<TouchScreen>();
		var game = camera.AddComponent<T>();
		camera.AddComponent<GamePointer>();
		return game;
	}

	/// <summary>
	/// A sprite of a blank collection, with a BoxCollider of its size so taps reach it.
	/// </summary>
	public static tk2dSprite MakeSprite(string name, tk2dSpriteCollectionData collection, int spriteId, Vector3 position)
	{
		var sprite = new GameObject(name).AddComponent<tk2dSprite>();
		sprite.transform.position = position;
		sprite.SetSprite(collection, spriteId);
		var bounds = sprite.GetBounds();
		var box = sprite.gameObject.AddComponent<BoxCollider>();
		box.center = bounds.center;
		box.size = bounds.size;
		return sprite;
	}
}
