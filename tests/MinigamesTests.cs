using System.Linq;
using UnityEngine;
using Xunit;

public class MinigamesTests
{
	static string Timer()
	{
		var label = Engine.LastGUI.FirstOrDefault(r => r.kind == "Label" && r.rect.x == 8 && r.rect.y == 120);
		return label == null ? null : label.text;
	}

	static void Tap(Vector3 world)
	{
		var point = Camera.main.WorldToScreenPoint(world);
		PlayerInput.Click(point.x, Screen.height - point.y);
	}

	static void TapOk()
	{
		TestSupport.ClickGUI("BTN_OK");
		Engine.RunFor(0.2f);
	}

	[Fact]
	public void GameBaseRunsPopupsTimerCheatVictoryAndExit()
	{
		// The config counts as downloaded, so no network is reached.
		ConfigLoader.hasLoaded = true;
		ConfigLoader.configText = "ADMOB_INTERSTITIAL_ID_ANDROID = \"ad-1\"";
		TestSupport.Start("StartScreen", RuntimePlatform.Android);
		TestSupport.SetField(typeof(InterstitialAds), "timestampLastInterstitialShown", Time.time - 61);
		Engine.LoadScene("GameSchulteTable");
		Language.SwitchLanguage("RU");
		Engine.Frame();
		var game = Object.FindObjectOfType<GameSchulteTable>();
		// The start popup comes first, localised, and holds the round back.
		Assert.NotNull(TestSupport.FindGUI("Нажимай на картинки по порядку"));
		Assert.Null(TestSupport.FindGUI("BTN_Q"));
		Assert.Null(Timer());
		Engine.RunFor(1);
		Assert.Equal(0, TestSupport.CountPrinted("audioNewRound"));
		TapOk();
		Assert.Equal(1, TestSupport.CountPrinted("audioNewRound"));
		Assert.NotNull(TestSupport.FindGUI("Нажимай на картинки по порядку"));
		Assert.Equal("00:00", Timer());

		TestSupport.ClickObject(game.spritesCorrectSequence[0]);
		Engine.RunFor(3.1f);
		Assert.Equal("00:03", Timer());
		// Q shows the purpose and the tip; the timer is frozen under it.
		TestSupport.ClickGUI("BTN_Q");
		Engine.Frame();
		Assert.NotNull(TestSupport.FindGUI("Эта игра тренирует внимание и скорость зрительного поиска.\n\nСовет:"));
		Engine.RunFor(5);
		TapOk();
		Assert.Null(TestSupport.FindGUI("BTN_OK"));
		Assert.Equal("00:03", Timer());

		// W wins at once: sound, particles; two seconds later a fresh round.
		Assert.Empty(Object.FindObjectsOfType<RandomObjectSpawner>());
		PlayerInput.Key(KeyCode.W);
		Assert.True(TestSupport.Printed("audioVictory"));
		Assert.NotEmpty(Object.FindObjectsOfType<RandomObjectSpawner>());
		Engine.RunFor(1.8f);
		Assert.Equal(1, TestSupport.CountPrinted("audioNewRound"));
		Engine.RunFor(0.3f);
		Assert.Equal(2, TestSupport.CountPrinted("audioNewRound"));
		Assert.Equal("00:00", Timer());
		Assert.Equal(0, TestSupport.GetField(game, "sequenceStep"));

		// Exit: on Android the interstitial preloaded by the start screen is shown.
		Assert.False(TestSupport.Printed(" shown"));
		TestSupport.ClickGUI("BTN_CLOSE");
		Assert.True(TestSupport.Printed("Ads: interstitial ad-1 shown"));
		// Escape while it loads changes nothing.
		PlayerInput.Key(KeyCode.Escape);
		Assert.False(TestSupport.Printed("couldn't be loaded"));
		Engine.RunFor(1.1f);
		Assert.Equal("MinigamesSelection", Application.loadedLevelName);
	}

	[Fact]
	public void MemoryShowsCardsThenOpensPairsUntilAllAreOpen()
	{
		TestSupport.Start("GameMemory");
		var cards = Object.FindObjectsOfType<CardMemory>();
		// 8 cards in 4 columns: two rows of four, four pictures each on two cards.
		Assert.Equal(8, cards.Length);
		Assert.Equal(4, cards.Select(c => c.transform.position.x).Distinct().Count());
		Assert.Equal(2, cards.Select(c => c.transform.position.y).Distinct().Count());
		var pairs = cards.GroupBy(c => c.PictureIndex).ToList();
		Assert.Equal(4, pairs.Count);
		Assert.All(pairs, p => Assert.Equal(2, p.Count()));
		Assert.All(cards, c => Assert.True(c.IsOpen));
		// Taps while the cards are shown do nothing; after two seconds they close.
		Tap(cards[0].transform.position);
		Assert.Equal(0, TestSupport.CountPrinted("flip_card"));
		Engine.RunFor(2f);
		Assert.All(cards, c => Assert.False(c.IsOpen));
		Assert.Equal(1, TestSupport.CountPrinted("flip_card"));

		// A wrong pair closes after a second with its sound.
		Tap(pairs[0].First().transform.position);
		Tap(pairs[1].First().transform.position);
		Assert.True(TestSupport.Printed("wrong_pair"));
		Assert.True(pairs[1].First().IsOpen);
		Engine.RunFor(1.1f);
		Assert.False(pairs[0].First().IsOpen);
		Assert.False(pairs[1].First().IsOpen);
		Assert.Equal(4, TestSupport.CountPrinted("flip_card"));

		foreach (var pair in pairs) {
			Tap(pair.First().transform.position);
			Tap(pair.Last().transform.position);
			Assert.True(pair.All(c => c.IsOpen));
			if (pair == pairs[0]) {
				// Tapping an open card plays the wrong-tap sound and opens nothing.
				Tap(pair.First().transform.position);
				Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
			}
			Assert.Equal(pair == pairs.Last(), TestSupport.Printed("audioVictory"));
		}
		// The next round shows its cards again, and taps wait for them to close.
		Engine.RunFor(2.1f);
		Assert.All(cards, c => Assert.True(c.IsOpen));
		Tap(cards[0].transform.position);
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		Assert.False(TestSupport.Printed("ERROR"));
	}

	[Fact]
	public void TimerCountsNeitherStoppedTimeNorAPauseTakenWhileStopped()
	{
		TestSupport.Start(null);
		var timer = ((GameObject)Object.Instantiate(Assets.Instance.prefabTimerDisplay.gameObject)).GetComponent<TimerDisplay>();
		timer.ShowTimer();
		timer.StartTimer();
		Engine.RunFor(1.1f);
		timer.StopTimer();
		Engine.RunFor(2);
		timer.StartTimerIfNotRunning();
		Engine.RunFor(1.1f);
		Assert.Equal("00:02", Timer());
		timer.StopTimer();
		timer.FreezeTimer();
		Engine.RunFor(2);
		timer.UnfreezeTimer();
		timer.StartTimer();
		Engine.RunFor(1.1f);
		Assert.Equal("00:01", Timer());
	}

	static string Hint(float tableLeft)
	{
		// The copy of the next picture left of the table.
		return Object.FindObjectsOfType<tk2dSprite>().Single(s => s.name.EndsWith("(Clone)") && s.name != "TileBg(Clone)" && s.transform.position.x < tableLeft).name;
	}

	[Fact]
	public void SchulteTableAdvancesOnTapsInOrderUntilTheLast()
	{
		TestSupport.Start("GameSchulteTable");
		TapOk();
		var game = Object.FindObjectOfType<GameSchulteTable>();
		var sequence = game.spritesCorrectSequence;
		float tableLeft = game.tableCenterPos.x - game.fieldMaxWidth / 2;
		// Every picture lies on its own tile.
		var tiles = (tk2dSprite[])TestSupport.GetField(game, "bgTiles");
		Assert.Equal(6, sequence.Length);
		Assert.Equal(6, sequence.Select(s => tiles.Single(t => (Vector2)t.transform.position == (Vector2)s.transform.position)).Distinct().Count());
		Engine.RunFor(1.1f);
		Assert.Equal("00:00", Timer());

		// The second picture first is wrong.
		Assert.Equal(sequence[0].name + "(Clone)", Hint(tableLeft));
		TestSupport.ClickObject(sequence[1]);
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		Assert.Equal(sequence[0].name + "(Clone)", Hint(tableLeft));
		for (int i = 0; i < sequence.Length; ++i) {
			var r = PlayerInput.ScreenRect(Camera.main, sequence[i].GetComponent<Collider>().bounds);
			if (i == 1) {
				// The tile under the picture counts too.
				PlayerInput.Click(r.xMin - 5, r.yMin - 5);
			} else {
				PlayerInput.Click(r.center.x, r.center.y);
			}
			if (i == 0) {
				Engine.RunFor(1.1f);
				Assert.Equal("00:01", Timer());
			}
			if (i < sequence.Length - 1) {
				Assert.Equal(sequence[i + 1].name + "(Clone)", Hint(tableLeft));
				Assert.False(TestSupport.Printed("audioVictory"));
			}
		}
		Assert.True(TestSupport.Printed("audioVictory"));
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		// The timer stops at the win.
		string time = Timer();
		Engine.RunFor(1.5f);
		Assert.Equal(time, Timer());
	}

	[Fact]
	public void CorrectionTaskMarksEveryTargetTileThenStartsANewRound()
	{
		GameCorrectionTask game;
		tk2dSprite target;
		float tableLeft;
		System.Collections.Generic.List<tk2dSprite> shown, toMark;
		int seed = 0;
		do {
			// A round with two targets or more and a wrong tile, so every branch is taken.
			Random.InitState(seed++);
			TestSupport.Start("GameCorrectionTask");
			game = Object.FindObjectOfType<GameCorrectionTask>();
			target = game.prefabSpriteToMark;
			tableLeft = game.tableCenterPos.x - game.fieldMaxWidth / 2;
			shown = Object.FindObjectsOfType<tk2dSprite>().Where(s => s.name == target.name + "(Clone)").ToList();
			toMark = shown.Where(s => s.transform.position.x > tableLeft).ToList();
		} while (toMark.Count < 2 || toMark.Count == 12);
		var tiles = (tk2dSprite[])TestSupport.GetField(game, "sprites");
		// The target is shown left of the table, and the count to mark is that of its tiles.
		Assert.Single(shown, s => s.transform.position.x < tableLeft);
		Assert.Equal(12, tiles.Length);
		Assert.Equal(toMark.Count, tiles.Count(s => s.name == target.name + "(Clone)"));
		Assert.Equal(toMark.Count, TestSupport.GetField(game, "numToMark"));

		TestSupport.ClickObject(tiles.First(s => s.name != target.name + "(Clone)").gameObject);
		Assert.Equal(1, TestSupport.CountPrinted("audioWrongTap"));
		for (int i = 0; i < toMark.Count; ++i) {
			Assert.False(TestSupport.Printed("audioVictory"));
			TestSupport.ClickObject(toMark[i].gameObject);
			Assert.Equal(i + 1, Object.FindObjectsOfType<SpriteHighlight>().Length);
			if (i == 0) {
				// A second tap on a marked tile is wrong and marks nothing more.
				TestSupport.ClickObject(toMark[0].gameObject);
				Assert.Equal(2, TestSupport.CountPrinted("audioWrongTap"));
				Assert.Single(Object.FindObjectsOfType<SpriteHighlight>());
			}
		}
		Assert.True(TestSupport.Printed("audioVictory"));

		Engine.RunFor(2.1f);
		var newTiles = (tk2dSprite[])TestSupport.GetField(game, "sprites");
		Assert.All(tiles, s => Assert.False(s));
		Assert.All(newTiles, s => Assert.True(s));
		Assert.Empty(Object.FindObjectsOfType<SpriteHighlight>());
		Assert.Equal(newTiles.Count(s => s.name == game.prefabSpriteToMark.name + "(Clone)"), TestSupport.GetField(game, "numToMark"));
	}

	/// <summary>
	/// The player's Memory scene under another name, with another card count and columns.
	/// </summary>
	static void RegisterMemory(string scene, int numCards, int numColumns)
	{
		Engine.RegisterScene(scene, () => {
			typeof(Scenes).GetMethod("BuildMemory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
			var game = Object.FindObjectOfType<GameMemory>();
			game.numCards = numCards;
			game.numColumns = numColumns;
		});
	}

	[Fact]
	public void MemoryCapsCardsAtTwiceThePicturesAndShortensTheLastRow()
	{
		TestSupport.Start(null);
		RegisterMemory("GameMemory20", 20, 6);
		Engine.LoadScene("GameMemory20");
		Engine.Frame();
		// 8 pictures allow 16 cards: rows of 6, 6 and 4, the short one from the left.
		Assert.True(TestSupport.Printed("Number of cards was reduced"));
		var cards = Object.FindObjectsOfType<CardMemory>();
		var rows = cards.GroupBy(c => c.transform.position.y).OrderByDescending(g => g.Key).Select(g => g.Select(c => c.transform.position.x).OrderBy(x => x).ToList()).ToList();
		Assert.Equal(new[] { 6, 6, 4 }, rows.Select(r => r.Count));
		Assert.Equal(rows[0].Take(4), rows[2]);
		Assert.Equal(8, cards.GroupBy(c => c.PictureIndex).Count(g => g.Key >= 0 && g.Count() == 2));

		// With an odd count one card has no picture; a tap on a card after it still opens that card.
		RegisterMemory("GameMemory7", 7, 4);
		CardMemory[] odd;
		int seed = 0;
		do {
			Random.InitState(seed++);
			Engine.LoadScene("GameMemory7");
			Engine.Frame();
			odd = (CardMemory[])TestSupport.GetField(Object.FindObjectOfType<GameMemory>(), "cards");
		} while (odd[6].PictureIndex < 0);
		Engine.RunFor(2f);
		Tap(odd[6].transform.position);
		Assert.True(odd[6].IsOpen);
		Assert.False(TestSupport.Printed("Object reference"));
	}
}
