using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneAndCameraTests
{
	/// <summary>
	/// The overrides log in place of loading scenes, so a scene change shows up as a "LOG: cutscene
	/// ..." line.
	/// </summary>
	class StoryHorizontal : CutsceneHorizontal
	{
		protected override void SwitchToNextScene() { Debug.Log("cutscene next scene"); }
		protected override void SwitchToPrevScene() { Debug.Log("cutscene prev scene"); }
		protected override void ExitCutscene() { Debug.Log("cutscene exit"); }
	}

	class StoryVertical : CutsceneVertical
	{
		protected override void SwitchToNextScene() { Debug.Log("cutscene next scene"); }
		protected override void SwitchToPrevScene() { Debug.Log("cutscene prev scene"); }
		protected override void ExitCutscene() { Debug.Log("cutscene exit"); }
	}

	/// <summary>
	/// x is held to [-1, 1], y to [-2, 2], and z to -10 exactly.
	/// </summary>
	class MapCamera : DraggableXYCamera
	{
		protected override void OnAwake()
		{
			xMin = -1; xMax = 1; yMin = -2; yMax = 2; zMin = zMax = -10;
		}
	}

	/// <summary>
	/// Three lines: a voiced one with an illustration, one with a portrait on the right, a voiced
	/// one without text; built as a prefab and instantiated, as a scene would hold it.
	/// </summary>
	static void MakeCutscene<T>() where T : Cutscene
	{
		// With sound on, each voice-over prints a "Sound: PlayOneShot <clip>" line that the tests
		// count.
		MyAudioSettings.IsSoundOn = true;
		// The lines are filled in on the template while BuildingPrefabs is set; the cutscene then
		// runs on the instantiated copy, as a scene would hold it.
		Engine.BuildingPrefabs = true;
		var cutscene = new GameObject("Cutscene").AddComponent<T>();
		cutscene.conversation = new ConversationLine[] {
			new ConversationLine { message = "STR_PLAY", audioVoiceover = new AudioClip("voiceLine1"), illustration = new Texture2D(8, 8) { name = "texIllustration" } },
			new ConversationLine { message = "STR_PLAY", speakingPortrait = new Texture2D(8, 8) { name = "texPortrait" }, showOnRight = true },
			new ConversationLine { message = "", audioVoiceover = new AudioClip("voiceLine3") },
		};
		Engine.BuildingPrefabs = false;
		Object.Instantiate(cutscene.gameObject);
		// One frame draws the first line and plays its voice-over.
		Engine.Frame();
	}

	/// <summary>
	/// Taps a button and draws a frame more, so the last frame shows what the tap led to.
	/// </summary>
	static void Tap(string style)
	{
		TestSupport.ClickGUI(style);
		Engine.Frame();
	}

	static bool Shows(string texture)
	{
		// Only the records of the last drawn frame count.
		return Engine.LastGUI.Any(r => r.texture == texture);
	}

	[Fact]
	public void CutsceneButtonsAndEscapeMoveThroughLinesWithTheirVoiceOver()
	{
		TestSupport.Start(null);
		// With skipping off, no skip button is drawn.
		Cutscene.IS_SKIP_ALLOWED = false;
		MakeCutscene<StoryHorizontal>();
		Assert.True(TestSupport.Printed("Sound: PlayOneShot voiceLine1"));
		Assert.True(Shows("texIllustration") && Shows("texSpeechBg"));
		Assert.Contains(Engine.LastGUI, r => r.kind == "Label" && r.text == Language.Get("STR_PLAY"));
		Assert.Null(TestSupport.FindGUI("BTN_SKIP"));

		Tap("BTN_NEXT");
		Assert.True(TestSupport.Printed("Sound: PlayOneShot audioButtonPress"));
		Assert.True(Shows("texPortrait") && !Shows("texIllustration"));
		// Line two has no voice-over, so voiceLine1 is still the only voice played.
		Assert.Equal(1, TestSupport.CountPrinted("voiceLine"));
		Tap("BTN_NEXT");
		Assert.True(TestSupport.Printed("Sound: PlayOneShot voiceLine3"));
		// Line three's message is empty, so no text label is drawn.
		Assert.DoesNotContain(Engine.LastGUI, r => r.kind == "Label" && r.text == Language.Get("STR_PLAY"));
		Tap("BTN_NEXT");
		// Next on the last line leaves for the next scene.
		Assert.Equal("LOG: cutscene next scene", Engine.Transcript.Last());

		// Escape goes back a line, replaying its voice-over; before the first line it leaves.
		PlayerInput.Key(KeyCode.Escape);
		PlayerInput.Key(KeyCode.Escape);
		Assert.Equal(2, TestSupport.CountPrinted("PlayOneShot voiceLine1"));
		Assert.True(Shows("texIllustration"));
		PlayerInput.Key(KeyCode.Escape);
		Assert.True(TestSupport.Printed("cutscene prev scene"));
		// Prev on the first line also leaves, making two prev-scene logs.
		Tap("BTN_PREV");
		Assert.Equal(2, TestSupport.CountPrinted("cutscene prev scene"));
		Tap("BTN_CLOSE");
		Assert.True(TestSupport.Printed("cutscene exit"));

		// Behind the parental gate, or while a scene loads, Escape does nothing.
		ParentalGate.IS_ENABLED = true;
		ParentalGate.OpenURLWithExplanation("https://example.org/", "");
		// The switch goes back to its default right after the gate opens, so later tests see it
		// unchanged.
		ParentalGate.IS_ENABLED = !GameVersion.DEMO;
		Engine.Frame();
		PlayerInput.Key(KeyCode.Escape);
		// The gate stays open through the Escape; the tap on its close button is what shuts it.
		Tap("BTN_CLOSE");
		Assert.False(ParentalGate.IsShown());
		// Setting the private field to a scene-load operation makes the cutscene see a load in
		// progress.
		TestSupport.SetField(Object.FindObjectOfType<StoryHorizontal>(), "loadingLevelProgress", Application.LoadLevelAsync("StartScreen"));
		PlayerInput.Key(KeyCode.Escape);
		// Still two prev-scene logs, so neither Escape above left the cutscene.
		Assert.Equal(2, TestSupport.CountPrinted("cutscene prev scene"));
		Assert.False(TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void VerticalCutsceneSkipsAndShowsOkOnTheLastLine()
	{
		try {
			TestSupport.Start(null);
			// A portrait screen. GUIScale.Reset recomputes the layout for the new size.
			Screen.SetResolution(640, 960, false);
			GUIScale.Reset();
			Cutscene.IS_EXIT_ALLOWED = false;
			Cutscene.IS_SKIP_ALLOWED = true;
			Cutscene.SHOW_OK_IN_LAST_FRAME = true;
			MakeCutscene<StoryVertical>();
			Assert.Null(TestSupport.FindGUI("BTN_CLOSE"));
			// Every button lies fully inside the 640 x 960 screen.
			Assert.All(Engine.LastGUI.Where(r => r.kind == "Button"), r => Assert.True(r.rect.xMin >= 0 && r.rect.yMin >= 0 && r.rect.xMax <= 640 && r.rect.yMax <= 960));
			Tap("BTN_NEXT");
			Tap("BTN_NEXT");
			// On the last line, with SHOW_OK_IN_LAST_FRAME set, Skip and Next give way to OK.
			Assert.Null(TestSupport.FindGUI("BTN_SKIP"));
			Assert.Null(TestSupport.FindGUI("BTN_NEXT"));
			Tap("BTN_PREV");
			Tap("BTN_SKIP");
			Assert.Equal("LOG: cutscene next scene", Engine.Transcript.Last());
			// The voice is stopped just before the scene change is logged.
			Assert.StartsWith("Sound: Stop", Engine.Transcript[Engine.Transcript.Count - 2]);
			// Skip left the cutscene on line two, so Next reaches line three and its OK leaves a
			// second time.
			Tap("BTN_NEXT");
			Tap("BTN_OK");
			Assert.Equal(2, TestSupport.CountPrinted("cutscene next scene"));
		} finally {
			Cutscene.IS_EXIT_ALLOWED = true;
			Cutscene.IS_SKIP_ALLOWED = false;
			Cutscene.SHOW_OK_IN_LAST_FRAME = false;
			Screen.SetResolution(960, 640, false);
			GUIScale.Reset();
		}
	}

	[Fact]
	public void DraggedCameraMovesOppositeToTheFingerWithinItsLimits()
	{
		TestSupport.Start(null);
		var go = new GameObject("Main Camera");
		go.transform.position = new Vector3(0, 0, -10);
		go.AddComponent<Camera>();
		var camera = go.AddComponent<MapCamera>();
		// The finger moves 10 px in x and 20 px in y, and the camera moves -0.5 and -1: 0.05 units
		// per pixel, against the finger.
		PlayerInput.Drag(400, 300, 410, 280);
		Assert.True((new Vector3(-0.5f, -1, -10) - go.transform.position).magnitude < 1e-4f, "at " + go.transform.position);
		// 800 px would mean -40 units in x, but xMin holds the camera at -1.
		PlayerInput.Drag(100, 100, 900, 100);
		Assert.True((new Vector3(-1, -1, -10) - go.transform.position).magnitude < 1e-4f, "at " + go.transform.position);
		// A click without movement leaves the camera where it is.
		PlayerInput.Click(300, 300);
		Assert.True((new Vector3(-1, -1, -10) - go.transform.position).magnitude < 1e-4f, "at " + go.transform.position);

		// A disabled camera ignores drags; enabled again it moves once a step.
		camera.enabled = false;
		PlayerInput.Drag(400, 300, 380, 300);
		Assert.True((new Vector3(-1, -1, -10) - go.transform.position).magnitude < 1e-4f, "at " + go.transform.position);
		camera.enabled = true;
		// From -1, a 10 px move gives +0.5, landing at -0.5. If the 20 px drag made while disabled
		// were applied too, the camera would end at 0.5.
		PlayerInput.Drag(400, 300, 390, 300);
		Assert.True(Mathf.Abs(go.transform.position.x + 0.5f) < 1e-4f, "at " + go.transform.position);
	}
}
