/*
 * Exercises effect and audio components in the test engine: a fading shade, pooled looping
 * sprites, a random spawner, floating GUI text and textures, a tiled background, a music player
 * kept across scene loads, and a screenshot key. Each test calls TestSupport.Start first, and
 * tests that reuse pooled objects drain the pool so reuse checks see only their own instances.
 * Time moves only through Engine.Frame and Engine.RunFor, so each assertion reads state at a
 * chosen point in simulated time. Prefabs made in a test are set up while Engine.BuildingPrefabs
 * is true and instantiated only after it is set back to false.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// Empty behaviour that serves only as the host argument the GUIUtils calls take.
	/// </summary>
	class Host : MonoBehaviour {}

	static float ShadeAlpha(GameObject shade)
	{
		return shade.GetComponent<Renderer>().material.color.a;
	}

	/// <summary>
	/// Texture records of the last GUI pass in draw order; the background test relies on that order
	/// to tell left from right.
	/// </summary>
	static GUIRecord[] Textures()
	{
		return Engine.LastGUI.Where(r => r.kind == "Texture").ToArray();
	}

	[Fact]
	public void FadeInOutEffectFadesItsShadeInAndOutThenDestroysBoth()
	{
		TestSupport.Start(null);
		// One frame after instantiation lets the effect create its shade sprite.
		var effect = (GameObject)Object.Instantiate(Assets.Instance.prefabFadeInOutEffect, new Vector3(1, 2, 3), Quaternion.identity);
		Engine.Frame();
		var shade = Object.FindObjectOfType<tk2dSprite>().gameObject;
		// The shade sits at the effect's position, moved 0.01 along z.
		Assert.Equal(new Vector3(1, 2, 3.01f), shade.transform.position);
		Assert.Equal(0f, ShadeAlpha(shade));
		// Timeline checked: alpha 0 at start, mid-range at 0.5 s, 1 at 1.5 s, mid-range again at
		// 2.5 s, both objects gone by 3.5 s; the ranges allow for frame-step rounding.
		Engine.RunFor(0.5f);
		Assert.InRange(ShadeAlpha(shade), 0.3f, 0.7f);
		Engine.RunFor(1f);
		Assert.Equal(1f, ShadeAlpha(shade));
		Engine.RunFor(1f);
		Assert.InRange(ShadeAlpha(shade), 0.3f, 0.7f);
		Engine.RunFor(1f);
		// Unity's overloaded == makes destroyed objects compare equal to null.
		Assert.True(shade == null && effect == null);
		Assert.False(TestSupport.Printed("ERROR"));

		// Ends that would skip a phase are reported.
		Engine.BuildingPrefabs = true;
		var prefab = new GameObject("Fade").AddComponent<FadeInOutEffect>();
		// The shade is copied from the real prefab, so only the alpha setting differs from a
		// working effect.
		prefab.prefabShade = Assets.Instance.prefabFadeInOutEffect.GetComponent<FadeInOutEffect>().prefabShade;
		prefab.fadedOutAlpha = 1;
		Engine.BuildingPrefabs = false;
		Object.Instantiate(prefab.gameObject);
		Assert.True(TestSupport.Printed("ERROR: fadedOutAlpha must be < fadedInAlpha"));
	}

	[Fact]
	public void Effect2DLoopsItsFramesAndFreesItselfToThePoolWhichReusesIt()
	{
		TestSupport.Start(null);
		// Draining makes the first request create a new star, so the later Assert.Same proves
		// reuse.
		GameObjectsPool.Drain();
		var prefab = Assets.Instance.prefabsGameWonParticleEffects[0].GetComponent<RandomObjectSpawner>().prefabWhatToSpawn;
		var star = GameObjectsPool.GetObjectInstance(prefab, new Vector3(1, 1, 0), Quaternion.identity);
		// The second round runs on the reused instance and shows the animation restarts from its
		// first frame.
		for (int round = 0; round < 2; ++round) {
			var shown = new List<string>();
			var material = star.GetComponent<Renderer>().material;
			// The 100-frame cap ends the loop even if the star never deactivates.
			for (int frames = 0; star.activeSelf && frames < 100; ++frames) {
				// Only texture changes are recorded, so a frame held over several engine frames
				// counts once: star1, star1, star2 gives [star1, star2].
				if (shown.Count == 0 || shown[shown.Count - 1] != material.mainTexture.name)
					shown.Add(material.mainTexture.name);
				Engine.Frame();
			}
			// Three loops of three frames, then back to the pool: inactive, not destroyed.
			Assert.Equal(Enumerable.Repeat(new[] { "texStar1", "texStar2", "texStar3" }, 3).SelectMany(x => x), shown);
			Assert.True(star != null && !star.activeSelf);
			// Asking again for the same prefab hands back the freed object, reactivated and moved
			// to the new position.
			var again = GameObjectsPool.GetObjectInstance(prefab, new Vector3(-2, 0, 0), Quaternion.identity);
			Assert.Same(star, again);
			Assert.True(star.activeSelf);
			Assert.Equal(new Vector3(-2, 0, 0), star.transform.position);
		}
		Assert.False(TestSupport.Printed("ERROR"));
	}

	class Counted : MonoBehaviour
	{
		public int starts;
		void Start() { starts++; }
	}

	[Fact]
	public void PoolStartsAPreallocatedObjectOnceAndAReusedOneAgain()
	{
		TestSupport.Start(null);
		GameObjectsPool.Drain();
		Engine.BuildingPrefabs = true;
		var prefab = new GameObject("Counted").AddComponent<Counted>().gameObject;
		Engine.BuildingPrefabs = false;
		GameObjectsPool.PreallocateObjectInstances(prefab, 1, null);
		var counted = GameObjectsPool.GetObjectInstance(prefab, Vector3.zero, Quaternion.identity).GetComponent<Counted>();
		// The preallocated instance runs Start once, on the first frame after it is handed out.
		Engine.Frame();
		Assert.Equal(1, counted.starts);
		// Freeing and taking it again must run Start a second time, bringing the count to 2.
		GameObjectsPool.FreeInstance(counted.gameObject);
		Assert.Same(counted.gameObject, GameObjectsPool.GetObjectInstance(prefab, Vector3.zero, Quaternion.identity));
		Engine.Frame();
		Assert.Equal(2, counted.starts);
	}

	[Fact]
	public void RandomObjectSpawnerSpawnsItsCountAroundItselfThenRemovesItself()
	{
		TestSupport.Start(null);
		var prefab = Assets.Instance.prefabsGameWonParticleEffects[0];
		var spawner = (GameObject)Object.Instantiate(prefab, new Vector3(2, 3, 5), Quaternion.identity);
		var stars = new HashSet<Effect2D>();
		// Stars may end before the spawner does, so every Effect2D seen in any frame is gathered
		// into a set; 150 frames is the cap.
		for (int frames = 0; spawner != null && frames < 150; ++frames) {
			Engine.Frame();
			stars.UnionWith(Object.FindObjectsOfType<Effect2D>());
		}
		Assert.True(spawner == null);
		// A set counts each star once, so its size must equal the configured count.
		Assert.Equal(prefab.GetComponent<RandomObjectSpawner>().numToSpawn, stars.Count);
		foreach (var star in stars) {
			var offset = star.transform.position - new Vector3(2, 3, 5);
			// Each star lies within 1 unit of the spawner in x and y, at the same z.
			Assert.True(Mathf.Abs(offset.x) <= 1 && Mathf.Abs(offset.y) <= 1 && offset.z == 0, "star at " + offset);
		}
		// Stars not taken from the pool are destroyed when they end.
		Engine.RunFor(2f);
		Assert.All(stars, star => Assert.True(star == null));
	}

	[Fact]
	public void FloatingTextAndTextureAreFreedAfterTheirLifetime()
	{
		TestSupport.Start(null);
		GameObjectsPool.Drain();
		var camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		var host = camera.AddComponent<Host>();
		var font = new Font("font");
		// The world origin seen from a camera at z -10 lands mid-screen, which gives the viewport
		// position (0.5, 0.5) checked below.
		GUIUtils.ShowFloatingTextInWorld(host, "Well done", font, new Vector3(0, 0, 0), 0.5f);
		var text = Object.FindObjectOfType<GUIText>();
		Assert.Equal("Well done", text.text);
		Assert.Same(font, text.font);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), text.transform.position);

		var texture = new Texture2D(8, 8) { name = "texFloating" };
		GUIUtils.ShowFloatingTextureOnScreen(host, texture, new Vector2(0.25f, 0.75f), 40, 20, 1f);
		var floating = Object.FindObjectOfType<GUITexture>();
		Assert.Same(texture, floating.texture);
		// The inset is centred on the anchor: size 40x20 gives x -20, y -10.
		Assert.Equal(new Rect(-20, -10, 40, 20), floating.pixelInset);
		// At 0.6 s the text (0.5 s lifetime) is gone while the texture (1 s) remains; by 1.1 s
		// both are freed.
		Engine.RunFor(0.6f);
		Assert.Null(Object.FindObjectOfType<GUIText>());
		Assert.NotNull(Object.FindObjectOfType<GUITexture>());
		Engine.RunFor(0.5f);
		Assert.Null(Object.FindObjectOfType<GUITexture>());

		// A texture put on screen reuses the freed instance and stays until its caller frees it.
		GUIUtils.PutTextureOnScreen(host, texture, new Vector2(0.5f, 0.5f), 0.1f, 0.2f);
		Engine.RunFor(2f);
		Assert.Same(floating, Object.FindObjectOfType<GUITexture>());
		// The two size arguments become the x and y scale.
		Assert.Equal(new Vector3(0.1f, 0.2f, 1), floating.transform.localScale);
	}

	[Fact]
	public void TiledAutoscaledBgCoversTheScreen()
	{
		TestSupport.Start("StartScreen");
		var tiles = Textures().Where(r => r.texture.StartsWith("texBg")).ToArray();
		Assert.Equal(new[] { "texBgLeft", "texBgRight" }, tiles.Select(r => r.texture));
		// At 960x640 each of the two tiles is 480 wide and 720 high, so (720 - 640) / 2 = 40 is
		// cropped above and below, hence y -40.
		Assert.Equal(new Rect(0, -40, 480, 720), tiles[0].rect);
		Assert.Equal(new Rect(480, -40, 480, 720), tiles[1].rect);

		// A screen narrower than the base aspect is covered by height, cropped at the sides.
		TestSupport.Start(null);
		try {
			Screen.SetResolution(640, 960, false);
			Engine.BuildingPrefabs = true;
			var prefab = new GameObject("Background").AddComponent<TiledAutoscaledBg>();
			prefab.texBgTiles = new Texture2D[] { new Texture2D(4, 4), new Texture2D(4, 4) };
			Engine.BuildingPrefabs = false;
			Object.Instantiate(prefab.gameObject);
			Engine.Frame();
			// At 640x960 the height sets each tile to 640 wide; the two tiles span 1280, centred,
			// so the first starts at (640 - 1280) / 2 = -320.
			Assert.Equal(new[] { new Rect(-320, 0, 640, 960), new Rect(320, 0, 640, 960) }, Textures().Select(r => r.rect));
		} finally {
			// Restores the default resolution and GUI scale that later tests expect.
			Screen.SetResolution(960, 640, false);
			GUIScale.Reset();
		}
	}

	[Fact]
	public void PersistentMusicPlayerKeepsOnePlayerAcrossScenesAndReplacesItForOtherMusic()
	{
		TestSupport.Start(null);
		MyAudioSettings.IsMusicOn = true;
		Engine.LoadScene("StartScreen");
		Engine.Frame();
		var first = Object.FindObjectOfType<PersistentMusicPlayer>();
		// Reloading the same scene keeps the same player, and its clip is played only once.
		Engine.LoadScene("StartScreen");
		Engine.Frame();
		Assert.Same(first, Object.FindObjectsOfType<PersistentMusicPlayer>().Single());
		Assert.Equal(1, TestSupport.CountPrinted("Sound: Play audioMenuMusic"));

		// A player with a different clip, created before the next load, replaces the first once
		// that scene is loaded.
		var other = new GameObject("GameMusic");
		other.AddComponent<AudioSource>().clip = new AudioClip("audioGameMusic");
		var second = other.AddComponent<PersistentMusicPlayer>();
		Engine.LoadScene("MinigamesSelection");
		Engine.Frame();
		Assert.True(first == null);
		Assert.Same(second, Object.FindObjectsOfType<PersistentMusicPlayer>().Single());
		Assert.True(TestSupport.Printed("Sound: Play audioGameMusic"));

		// With music off the replacing player is paused instead.
		MyAudioSettings.IsMusicOn = false;
		Engine.LoadScene("StartScreen");
		Engine.Frame();
		MyAudioSettings.IsMusicOn = true;
		Assert.True(second == null);
		Assert.True(TestSupport.Printed("Sound: Pause audioMenuMusic"));
		// The menu clip was paused, not played again, so its play count stays at 1.
		Assert.Equal(1, TestSupport.CountPrinted("Sound: Play audioMenuMusic"));
	}

	[Fact]
	public void ScreenshotsMakerWritesAFileOnPInAScreenshotsBuild()
	{
		// The flag is static and shared by all tests, so it is saved here and restored in finally.
		bool wasForScreenshots = GameVersion.FOR_SCREENSHOTS;
		try {
			GameVersion.FOR_SCREENSHOTS = true;
			TestSupport.Start("StartScreen");
			Engine.LoadScene("LanguageSetup");
			PlayerInput.Key(KeyCode.P);
			// Single requires exactly one screenshot; the file path is read from that log line.
			string line = Engine.Transcript.Single(l => l.StartsWith("LOG: Screenshot saved to "));
			string path = line.Substring("LOG: Screenshot saved to ".Length);
			Assert.True(File.Exists(path));
			Assert.StartsWith(Path.Combine(Application.persistentDataPath, Language.CurrentLanguage() + "_960_640_"), path);

			GameVersion.FOR_SCREENSHOTS = false;
			TestSupport.Start("StartScreen");
			PlayerInput.Key(KeyCode.P);
			// Without the flag no ScreenshotsMaker exists and P writes nothing.
			Assert.Null(Object.FindObjectOfType<ScreenshotsMaker>());
			Assert.False(TestSupport.Printed("Screenshot"));
		} finally {
			GameVersion.FOR_SCREENSHOTS = wasForScreenshots;
		}
	}
}
