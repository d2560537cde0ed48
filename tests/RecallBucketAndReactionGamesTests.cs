/*
 * Drives five mini-game scenes through simulated taps, drags, button presses and frame steps, then
 * checks which sprites are visible, where they sit, whether they carry a highlight and which lines
 * were printed. The static helpers at the top turn components into these checks and inputs. Most
 * results are read from the printed log through TestSupport, such as sound names and any "ERROR"
 * line. Input only takes effect once a frame runs, which is why Press steps a frame after its
 * click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RecallBucketAndReactionGamesTests
{
	/// <summary>
	/// A sprite counts as shown only if its object is active and its renderer is enabled, so a
	/// sprite hidden by switching off its renderer is not shown.
	/// </summary>
	static bool Shown(Component c)
	{
		return c.gameObject.activeInHierarchy && c.GetComponent<Renderer>().enabled;
	}

	static bool Marked(Component c)
	{
		// A mark is any SpriteHighlight on the sprite or on one of its children.
		return c.GetComponentInChildren<SpriteHighlight>() != null;
	}

	static bool Near(Vector3 a, Vector3 b)
	{
		// Compares the full 3D distance, so a difference in z alone, such as the bucket slot
		// offset of -0.1, also fails the check.
		return (a - b).magnitude < 0.001f;
	}

	static bool Says(string key)
	{
		// Compares against the localized text, so the check holds in any active language; any GUI
		// record from the last frame may match.
		return Engine.LastGUI.Any(r => r.text == LanguageUtils.Get(key));
	}

	/// <summary>
	/// Exactly the shown sprites are visible, each in its own cell of the grid xs by ys (world).
	/// </summary>
	static void AssertTable(IEnumerable<tk2dSprite> shown, IEnumerable<tk2dSprite> all, float[] xs, float[] ys)
	{
		// Sorting both sides by name makes the check ignore order, but the visible set must equal
		// the shown set exactly.
		Assert.Equal(shown.OrderBy(s => s.name), all.Where(Shown).OrderBy(s => s.name));
		// Maps each sprite to a (column, row) pair by matching its world x and y within 0.001; for
		// example, x = 0 against xs {-0.8, 0, 0.8} gives column 1, and a coordinate off the grid
		// gives -1.
		var cells = shown.Select(s => (Array.FindIndex(xs, x => Mathf.Abs(x - s.transform.position.x) < 0.001f), Array.FindIndex(ys, y => Mathf.Abs(y - s.transform.position.y) < 0.001f))).ToList();
		Assert.DoesNotContain(cells, c => c.Item1 < 0 || c.Item2 < 0);
		// Equal counts before and after Distinct mean no two sprites share a cell.
		Assert.Equal(cells.Count, cells.Distinct().Count());
	}

	/// <summary>
	/// Each picture's longer side is the given one: none was measured with a highlight on it.
	/// </summary>
	static void AssertSide(IEnumerable<tk2dSprite> shown, float side)
	{
		// Takes the larger of the renderer's bounds width and height and compares it to three
		// decimal places.
		Assert.All(shown, s => Assert.Equal(side, Mathf.Max(s.GetComponent<Renderer>().bounds.size.x, s.GetComponent<Renderer>().bounds.size.y), 3));
	}

	static void Tap(params Component[] objects)
	{
		// Clicks in the given order, so Tap(a, b) selects a and then acts on b.
		foreach (var c in objects) {
			TestSupport.ClickObject(c.gameObject);
		}
	}

	/// <summary>
	/// Taps a bucket near its corner, beside the picture that may lie on it.
	/// </summary>
	static void TapEdge(Component bucket)
	{
		// Four pixels in from the corner of the collider's screen rectangle lands inside the
		// bucket but away from a centred picture.
		var rect = PlayerInput.ScreenRect(Camera.main, bucket.GetComponent<Collider>().bounds);
		PlayerInput.Click(rect.x + 4, rect.y + 4);
	}

	static void Press(string style)
	{
		TestSupport.ClickGUI(style);
		Engine.Frame();
	}

	static Vector2 Gui(Vector3 world)
	{
		var p = Camera.main.WorldToScreenPoint(world);
		// Flips y because WorldToScreenPoint counts from the bottom of the screen and the GUI
		// counts from the top; with a height of 768, a screen y of 700 becomes 68.
		return new Vector2(p.x, Screen.height - p.y);
	}

	static void DragTo(Component what, Vector3 world)
	{
		Vector2 from = Gui(what.transform.position), to = Gui(world);
		PlayerInput.Drag(from.x, from.y, to.x, to.y);
	}

	[Fact]
	public void RecallSubsetPredefinedWinsOnlyWhenTheMarksEqualTheSubset()
	{
		TestSupport.Start("GameRecallSubsetPredefined");
		var game = Object.FindObjectOfType<GameRecallSubsetPredefined>();
		var subset = game.predefinedCorrectSubset;
		var all = subset.Concat(game.predefinedDistracting).ToArray();
		// The first three entries are the subset, so apple, cat and fish are correct and ball is a
		// distractor.
		tk2dSprite apple = all[0], ball = all[3], cat = all[1], fish = all[2];
		Engine.Frame();
		// 3 take the fixed 3x1 layout; 6, past the fixed ones, grow rows until 2 of 4 columns hold them
		AssertTable(subset, all, new[] { -0.8f, 0, 0.8f }, new[] { 0.2f });
		Assert.True(Says("STR_RECALL_SUBSET_MEMORIZE"));
		// Taps during the memorize phase must not mark anything.
		Tap(apple);
		Assert.False(Marked(apple));

		Press("BTN_OK");
		AssertTable(all, all, new[] { -0.9f, -0.3f, 0.3f, 0.9f }, new[] { 0.5f, -0.1f });
		Assert.True(Says("STR_RECALL_SUBSET_FIND"));
		Tap(apple);
		Assert.True(Marked(apple));
		Tap(apple);
		Assert.False(Marked(apple));

		// Voiceover is switched on so that the voiceWrong_ lines print, and it is restored in
		// finally so later tests keep the earlier setting.
		bool wasEnabled = LocalizedVoiceover.IS_ENABLED;
		LocalizedVoiceover.IS_ENABLED = true;
		try {
			// fewer, as many with one wrong, more: each is wrong
			foreach (var marks in new[] { new[] { apple, cat }, new[] { ball }, new[] { fish } }) {
				Tap(marks);
				Press("BTN_OK");
			}
		} finally {
			LocalizedVoiceover.IS_ENABLED = wasEnabled;
		}
		// Each of the three wrong OKs plays one wrong sound and one voice line.
		Assert.Equal(3, TestSupport.CountPrinted("audioWrongTap"));
		Assert.Equal(3, TestSupport.CountPrinted("voiceWrong_"));
		Assert.False(TestSupport.Printed("audioVictory"));

		// Going back shows the memorize layout again and clears every mark.
		Press("BTN_PREV");
		AssertTable(subset, all, new[] { -0.8f, 0, 0.8f }, new[] { 0.2f });
		Assert.True(Says("STR_RECALL_SUBSET_MEMORIZE"));
		Assert.DoesNotContain(all, Marked);
		AssertSide(subset, 0.64f);
		Press("BTN_OK");
		// Marking exactly the subset wins without adding another wrong sound.
		Tap(subset);
		Press("BTN_OK");
		Assert.True(TestSupport.Printed("Sound: PlayOneShot audioVictory"));
		Assert.Equal(3, TestSupport.CountPrinted("audioWrongTap"));
		Assert.False(TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void RecallSubsetGeneratedPicksFromTheSharedSpritesOnce()
	{
		// The scene is loaded without stepping a frame, so the sizes set below are in place before
		// the game builds its first round.
		TestSupport.Start(null);
		Engine.LoadScene("GameRecallSubsetGenerated");
		var game = Object.FindObjectOfType<GameRecallSubsetGenerated>();
		game.fullSetSize = 5;
		game.correctSubsetSize = 2;
		Engine.Frame();
		Engine.Frame();
		var population = game.spritesPopulationForRandomPick;
		// The population holds one clone of every shared sprite.
		Assert.Equal(Assets.Instance.sprites.Length, population.Length);
		Assert.All(population, s => Assert.EndsWith("(Clone)", s.name));
		// 2 and 5 take the fixed 2x1 and 3x2 layouts, the last cell of 3x2 left empty
		var subset = population.Where(Shown).ToList();
		Assert.Equal(2, subset.Count);
		AssertTable(subset, population, new[] { -0.6f, 0.6f }, new[] { 0.2f });

		Press("BTN_OK");
		var fullSet = population.Where(Shown).ToList();
		Assert.Equal(5, fullSet.Count);
		// xUnit's Subset takes the superset first, so this checks that every memorized sprite is
		// among the five shown.
		Assert.Subset(new HashSet<tk2dSprite>(fullSet), new HashSet<tk2dSprite>(subset));
		AssertTable(fullSet, population, new[] { -0.8f, 0, 0.8f }, new[] { 0.6f, -0.2f });
		Tap(subset.ToArray());
		Press("BTN_OK");
		Assert.True(TestSupport.Printed("Sound: PlayOneShot audioVictory"));

		// the next round shows 7 of 8, so at least one that was marked
		game.fullSetSize = 8;
		game.correctSubsetSize = 7;
		// The new sizes apply to the next round; 2.1 seconds lets it start, which is the second
		// audioNewRound.
		Engine.RunFor(2.1f);
		Assert.Equal(2, TestSupport.CountPrinted("audioNewRound"));
		// The round reuses the same cloned array rather than cloning again.
		Assert.Same(population, game.spritesPopulationForRandomPick);
		Assert.Equal(7, population.Count(Shown));
		AssertSide(population.Where(Shown), 0.48f);
		// Marks from the won round do not carry into the new one.
		Assert.Empty(Object.FindObjectsOfType<SpriteHighlight>());
		Assert.False(TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void DragIntoBucketsPlacesBySelectingSwappingAndDragging()
	{
		TestSupport.Start("GameDragIntoBuckets");
		var game = Object.FindObjectOfType<GameDragIntoBuckets>();
		tk2dSprite hat = game.solution[0].sprite, shoe = game.solution[1].sprite, glove = game.solution[2].sprite;
		var b = game.buckets;
		Vector3 hat0 = hat.transform.position, shoe0 = shoe.transform.position, glove0 = glove.transform.position;
		// A placed picture sits at its bucket's position, 0.1 in front of it.
		Vector3 slot = new Vector3(0, 0, -0.1f);

		Tap(hat);
		Assert.True(Marked(hat));
		Tap(hat);
		Assert.False(Marked(hat));
		// Tapping one picture and then another swaps their positions and clears both highlights.
		Tap(hat, shoe);
		Assert.True(Near(shoe0, hat.transform.position) && Near(hat0, shoe.transform.position));
		Assert.False(Marked(hat) || Marked(shoe));
		Tap(shoe, b[0]);
		Assert.True(Near(b[0].transform.position + slot, shoe.transform.position));
		// an occupied bucket swaps: the hat goes in, the shoe to where the hat was
		Tap(hat);
		TapEdge(b[0]);
		Assert.True(Near(b[0].transform.position + slot, hat.transform.position) && Near(shoe0, shoe.transform.position));

		// A drag that ends off every bucket returns the glove to its start.
		DragTo(glove, new Vector3(1.5f, -0.7f, 0));
		Assert.True(Near(glove0, glove.transform.position));
		DragTo(glove, b[1].transform.position);
		Assert.True(Near(b[1].transform.position + slot, glove.transform.position));
		// Dropping the shoe on the hat swaps them: the shoe takes the hat's bucket and the hat
		// takes the shoe's old spot.
		DragTo(shoe, hat.transform.position);
		Assert.True(Near(b[0].transform.position + slot, shoe.transform.position) && Near(shoe0, hat.transform.position));
		// No OK button shows while the hat is outside every bucket.
		Assert.Null(TestSupport.FindGUI("BTN_OK"));

		// The last tap selects the glove, which the wrong OK must then clear.
		Tap(hat, b[3], glove);
		Assert.True(Marked(glove));
		Press("BTN_OK");
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		// a wrong OK leaves nothing selected: the empty bucket takes no picture
		Tap(b[2]);
		Assert.True(Near(b[1].transform.position + slot, glove.transform.position) && !Marked(glove));
		Tap(glove);
		Assert.True(Marked(glove));
		Tap(glove);
		// The final arrangement is the one the game accepts as its solution.
		DragTo(hat, b[2].transform.position);
		Press("BTN_OK");
		Assert.True(TestSupport.Printed("Sound: PlayOneShot audioVictory"));
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		Assert.False(TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void DragIntoBucketsCanceledTouchPutsTheSpriteBack()
	{
		TestSupport.Start("GameDragIntoBuckets");
		var glove = Object.FindObjectOfType<GameDragIntoBuckets>().solution[2].sprite;
		Vector3 glove0 = glove.transform.position;
		// began off every sprite: the fault read the null dragged sprite here
		PlayerInput.Cancel(new Vector2(900, 400));
		PlayerInput.Cancel(new Vector2(20, 620));
		Assert.Equal(2, TestSupport.CountPrinted("LOG: OnCanceledTap"));

		Vector2 from = Gui(glove0);
		Engine.PointerDown(from);
		Engine.Frame();
		// GUI y grows downward, so five steps of 30 pixels move the pointer 150 pixels down the
		// screen and the glove down in the world.
		for (int i = 1; i <= 5; i++) {
			Engine.PointerMove(from + new Vector2(0, 30 * i));
			Engine.Frame();
		}
		Assert.True(glove.transform.position.y < glove0.y - 0.3f);
		Engine.PointerCancel();
		Engine.Frame();
		Assert.True(Near(glove0, glove.transform.position));
		Assert.False(TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void RecallBucketsShowsTheSolutionThenChecksItsRebuilding()
	{
		TestSupport.Start(null);
		Engine.LoadScene("GameRecallBuckets");
		var game = Object.FindObjectOfType<GameRecallBuckets>();
		var sprites = game.solution.Select(p => p.sprite).ToArray();
		var start = sprites.Select(s => s.transform.position).ToArray();
		var places = game.buckets.Select(b => b.transform.position).ToArray();
		Engine.Frame();
		// the solution is laid out from the start and taps do nothing
		Assert.All(game.solution, p => Assert.True(Near(p.bucket.transform.position + new Vector3(0, 0, -0.1f), p.sprite.transform.position)));
		Assert.True(Says("STR_RECALL_BUCKETS_MEMORIZE"));
		Tap(sprites[0]);
		Assert.False(Marked(sprites[0]));

		// Round 0 rebuilds the solution and then goes back; round 1 rebuilds it again and is
		// checked.
		for (int round = 0; round < 2; round++) {
			Press("BTN_NEXT");
			Assert.True(Says("STR_RECALL_BUCKETS_RECALL"));
			// Moving to recall returns every picture to its starting place.
			Assert.Equal(start, sprites.Select(s => s.transform.position));
			// Sorting by x allows the buckets to trade places while the set of places stays the
			// same.
			Assert.Equal(places.OrderBy(p => p.x), game.buckets.Select(b => b.transform.position).OrderBy(p => p.x));
			foreach (var p in game.solution) {
				Tap(p.sprite, p.bucket);
			}
			if (round == 0) {
				Press("BTN_PREV");
				Assert.True(Says("STR_RECALL_BUCKETS_MEMORIZE"));
				// Going back restores each bucket's original place and shows the solution again.
				Assert.Equal(places, game.buckets.Select(b => b.transform.position));
				Assert.All(game.solution, p => Assert.True(Near(p.bucket.transform.position + new Vector3(0, 0, -0.1f), p.sprite.transform.position)));
			}
		}
		Press("BTN_OK");
		Assert.True(TestSupport.Printed("Sound: PlayOneShot audioVictory"));
		Assert.False(TestSupport.Printed("audioWrongTap") || TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void ReactionScoresTapsOnTheRequiredPictureAndSlowsDown()
	{
		TestSupport.Start(null);
		Engine.LoadScene("GameReaction");
		var game = Object.FindObjectOfType<GameReaction>();
		// Set before the first frame so the counter reads out of 3.
		game.scoreToWin = 3;
		Engine.Frame();
		// Private fields are read by name through reflection on each call.
		Func<tk2dSprite> required = () => (tk2dSprite)TestSupport.GetField(game, "curReqSprite");
		Func<tk2dSprite> current = () => (tk2dSprite)TestSupport.GetField(game, "currentSprite");
		Func<bool> same = () => current().name == required().name;
		Action<bool> waitFor = wanted => {
			// Steps at most 3000 frames waiting for the current picture to match or differ from
			// the required one, then asserts the wanted state.
			for (int i = 0; i < 3000 && same() != wanted; i++) {
				Engine.Frame();
			}
			Assert.Equal(wanted, same());
		};
		// Ends with the required picture current, ready for a correct tap.
		Action next = () => {
			waitFor(false);
			waitFor(true);
		};
		Action<string> expect = text => {
			Engine.Frame();
			Assert.Contains(Engine.LastGUI, r => r.text == text);
		};
		// The required picture sits at x = -1 and the changing one at x = 0.
		Assert.True(Near(new Vector3(-1, 0.2f, 0), required().transform.position) && Near(new Vector3(0, 0.2f, 0), current().transform.position));
		expect("0/3");
		// the first picture after a new required one is another; a tap costs nothing below 0
		Assert.False(same());
		Tap(game.alertButton.transform);
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		expect("0/3");

		for (int i = 0; i < 2; i++) {
			next();
			Tap(game.alertButton.transform);
		}
		// Two correct taps score 2.
		Assert.Equal(2, TestSupport.CountPrinted("audioCorrect"));
		expect("2/3");
		// the required one passes untapped
		next();
		// Letting the required picture change away untapped plays a wrong sound and drops the
		// score from 2 to 1.
		waitFor(false);
		Assert.Equal(2, TestSupport.CountPrinted("audioWrongTap"));
		expect("1/3");
		// Tapping a picture that is not the required one costs another point, down to 0.
		Tap(game.alertButton.transform);
		expect("0/3");

		// each change adds 2 ms per second since the last one, up to the maximum
		next();
		waitFor(false);
		float delay1 = (float)TestSupport.GetField(game, "curDelaySecBtwSprites"), time1 = Time.time;
		var shown = current();
		while (current() == shown) {
			Engine.Frame();
		}
		float delay2 = (float)TestSupport.GetField(game, "curDelaySecBtwSprites");
		// For example, 1.5 seconds between changes adds 0.003 seconds to the delay; compared to 4
		// decimals.
		Assert.Equal(delay1 + 0.002f * (Time.time - time1), delay2, 4);
		// After lowering the maximum, the next change must leave the delay where it was.
		game.maxSpriteDelaySec = 0.5f;
		for (shown = current(); current() == shown;) {
			Engine.Frame();
		}
		Assert.Equal(delay2, (float)TestSupport.GetField(game, "curDelaySecBtwSprites"));

		// Three correct taps from 0 reach the winning score.
		for (int i = 0; i < 3; i++) {
			next();
			Tap(game.alertButton.transform);
		}
		Assert.True(TestSupport.Printed("Sound: PlayOneShot audioVictory"));
		// Winning hides the alert button and clears the current picture.
		Assert.False(game.alertButton.activeSelf);
		Assert.Null(current());
		int sounds = TestSupport.CountPrinted("Sound:");
		// For 1.5 seconds after the win, no new picture appears and no sound plays.
		Engine.RunFor(1.5f);
		Assert.Null(current());
		Assert.Equal(sounds, TestSupport.CountPrinted("Sound:"));
		Assert.False(TestSupport.Printed("ERROR"));
	}
}
