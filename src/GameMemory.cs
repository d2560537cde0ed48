using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Memory game: cards are laid out once in OnAwake, and each round only reassigns pictures and open
/// state on the same card objects.
/// </summary>
public class GameMemory : Game {
	/// <summary>
	/// The total number of cards in the game.
	/// </summary>
	public int numCards = 8;
	/// <summary>
	/// The number of columns when placing cards (rows will be calculated automatically)
	/// By default 4, but in order to achieve a more "portrait" look could be set to a smaller value (e.g. 2)
	/// </summary>
	public int numColumns = 4;
	/// <summary>
	/// The maximum width of the area we can spread our cards on. 
	/// We not only need this to define the maximum width, but also in order to decide whether the cards will be spread horizontally or vertically
	/// </summary>
	public float fieldMaxWidth = 2.2f;
	/// <summary>
	/// The maximum height of the area we can spread our cards on. 
	/// We not only need this to define the maximum height, but also in order to decide whether the cards will be spread horizontally or vertically
	/// </summary>
	public float fieldMaxHeight = 1.9f;
	/// <summary>
	/// Small space between cards.
	/// It matters how big it is relative to the card's width and height, which means that the base card size will be increased by this factor in order to account for the spaces
	/// </summary>
	public float relSpaceBtwCards = 0.1f;
	/// <summary>
	/// The cards will be spread around the this point on the table
	/// </summary>
	public Vector3 tableCenterPos = new Vector3(0, 0.2f, 0);
	/// <summary>
	/// Whether the cards' fronts should be shown at the beginning, so the child can memorize pictures
	/// </summary>
	public bool showCardsFrontAtStart = true;
	/// <summary>
	/// The sounds that are played when we flip a card
	/// </summary>
	public AudioClip audioFlipCard;
	/// <summary>
	/// The sound that is played when the player tries to open a wrong pair
	/// </summary>
	public AudioClip audioWrongPair;
	/// <summary>
	/// Prefabs of the pictures, which will be used in the game
	/// </summary>
	public Picture[] prefabsPictures;


	private int numRows; // The number of rows when placing cards (it is calculated automatically to fit the number of columns)
	private CardMemory[] cards; // All cards participating in the game

	private CardMemory firstOpenedCard; // One card was opened, the child now needs to open the second card. Not used if two cards have been opened successfully

	private float horizStep; // The space between cards horizontally (calculated in FitCardsScaleIntoScreen())
	private float vertStep; // The space between cards vertically (calculated in FitCardsScaleIntoScreen())
	private float cardsScale; // The scale to which the card's base size will be multiplied to have them fit into the required area (calculated in FitCardsScaleIntoScreen())
	private Vector3 topLeftCardPos; // The position of the topleft card (calculated in FitCardsScaleIntoScreen())
	private bool isAllowedToTapCards = false; // Whether the user is allowed to flip cards right now (flipping back can also be disabled for a moment)

	protected override void OnAwake() {
		base.OnAwake();

		// Only logged; with an odd count the last card is never given a picture by
		// PlacePairsRandomly.
		if ((numCards % 2) != 0) {
			Debug.LogError("Num cards must be even for memory game!");
		}
		// Each picture can back at most one pair, so 3 pictures allow at most 6 cards;
		// GenerateParticipatingSpritesIndices would never finish otherwise.
		if (numCards > prefabsPictures.Length * 2) {
			Debug.Log("There can only be twice as many cards in Memory game as there are pictures! Number of cards was reduced accordingly");
			numCards = prefabsPictures.Length * 2;
		}

		// Rounded-up division, e.g. 10 cards in 4 columns gives (10+3)/4 = 3 rows, the last row
		// holding 2 cards.
		numRows = (numCards + numColumns - 1) / numColumns; // Divide with result rounded up: number of cards divided by number of columns

		cards = new CardMemory[numCards];

		// Must run before PlaceCards, which reads topLeftCardPos, horizStep, vertStep and
		// cardsScale computed here.
		FitCardsScaleIntoScreen();

		PlaceCards();
	}

	private void FitCardsScaleIntoScreen() {
		float fieldFactor = fieldMaxWidth / fieldMaxHeight; // if cardsholder.w/h > field.w/h than we have to fit cardsholder width into field width, otherwise fit the heights respectively

		// Get the base size that a card has been authored with (without any scaling). Only x and z (width and height) are interesting for 2D
		Vector3 cardBaseSize = GetCardBaseSize();

		Vector3 gridSize = cardBaseSize; // Start with base size
		// Now account for the spaces between cards
		gridSize.Scale(new Vector3(numColumns + relSpaceBtwCards * (numColumns - 1), // additional relSpaceBtwCards for each column except last
		                           numRows + relSpaceBtwCards * (numRows - 1), // additional relSpaceBtwCards for each row except last
		                           1)); // depth does not matter in our 2D game

		// Comparing aspect ratios picks the limiting side, e.g. with fieldFactor 2.2/1.9 ≈ 1.16, a
		// grid 4.3 wide and 2.1 high (ratio ≈ 2.05) is fitted by width.
		float gridFactor = gridSize.x / gridSize.y; // which fits first into the grid, its width or its height - we'll need that to layout them correctly
		
		if (gridFactor > fieldFactor) { // width would not fit, we need to reduce horizontal size
			cardsScale = fieldMaxWidth / gridSize.x;
		}
		else { // height would not fit, we need to reduce vertical size
			cardsScale = fieldMaxHeight / gridSize.y;
		}

		// Place grid in the tableCenterPos
		topLeftCardPos = new Vector3(gridSize.x * -0.5f, gridSize.y * 0.5f, 0); // The topleft corner of the grid (if centered in zero)
		// Scaling after computing the corner keeps it consistent with the scale later set on each
		// card's localScale.
		topLeftCardPos *= cardsScale; // Applying our chosen scale (gridSize was base size, so no scale had been applied to it yet)
		Vector3 cardScaledSize = cardBaseSize * cardsScale; // The actual card's size after scaling
		Vector3 cardMovement = cardScaledSize;
		cardMovement.Scale(new Vector3(0.5f, -0.5f, 1)); // This is the movement that should be applied to topLeftCardPos to make it actually the topleft corner of the topleft card, not of an abstract grid
		topLeftCardPos += cardMovement; // position of the topleft card for the grid centered in zero
		// One step is a card plus one gap, e.g. base width 1, gap 0.1 and scale 0.5 give 0.55
		// between card centres.
		horizStep = cardBaseSize.x * (1f + relSpaceBtwCards) * cardsScale; // space between the cards horizontally
		vertStep = -cardBaseSize.y * (1f + relSpaceBtwCards) * cardsScale; // space between the cards vertically with negative sign as it is measured downwards but y axis goes upwards
		
		// The grid is laid out around zero first and only shifted to the table centre at the end.
		topLeftCardPos += tableCenterPos;
	}

	/// <summary>
	/// Instantiates a throwaway card just to read its unscaled Size, then destroys it.
	/// </summary>
	private Vector3 GetCardBaseSize() {
		GameObject tempObj = (GameObject)Instantiate(Assets.Instance.cardMemory.gameObject);
		Vector3 cardBaseSize = tempObj.GetComponent<CardMemory>().Size;
		Destroy(tempObj);
		return cardBaseSize;
	}

	private void PlaceCards() {
		int nCard = 0; // The index of the card that we are currently placing
		int nRow = 0;
		// Each inner pass fills at most one row; the inner condition on nCard stops a short last
		// row early.
		while (nCard < numCards) { // Go on while there are still cards to place. Don't use nRow and numRows here, as the very last row can contain fewer cards
			for (int nColumn = 0; (nColumn < numColumns) && (nCard < numCards); nCard++, nColumn++) {
				PlaceNewCard(nCard, nRow, nColumn);
			}
			nRow++;
		}
	}
	private void PlaceNewCard(int nCard, int nRow, int nColumn) {
		Vector3 pos = topLeftCardPos + new Vector3(horizStep * nColumn, vertStep * nRow, 0);
		GameObject cardObj = (GameObject)Instantiate(Assets.Instance.cardMemory.gameObject, pos, Quaternion.identity);
		cardObj.transform.localScale = new Vector3(cardsScale, cardsScale, cardsScale);
		cards[nCard] = cardObj.GetComponent<CardMemory>();
		cards[nCard].InitWithPictures(prefabsPictures);
	}

	/// <summary>
	/// Order matters: pictures are cleared before placing pairs, since placement only fills cards
	/// whose PictureIndex is negative.
	/// </summary>
	protected override void StartNewRound() {
		ClearAllCards();
		isAllowedToTapCards = false;

		PlacePairsRandomly();

		timerDisplay.ShowTimer();
		timerDisplay.ResetTimer();

		// With the preview, tapping stays disabled and the timer waits until HideAllCards runs
		// after the delay.
		if (showCardsFrontAtStart) {
			ShowAllCards();
			StartCoroutine(HideCardsAndStartRoundAfterDelay());
		} else {
			HideAllCards();
			timerDisplay.StartTimer();
		}
	}

	private void ClearAllCards() {
		foreach (CardMemory card in cards) {
			// Negative PictureIndex marks a free slot for PlacePairsRandomly.
			card.PictureIndex = -1; // Not visible
		}
	}

	/// <summary>
	/// Two cards per pair, each on a random free slot; the attempt limit of 10000 bounds the loop,
	/// and failing it is only logged.
	/// </summary>
	private void PlacePairsRandomly() {
		int[] spritesIndices = GenerateParticipatingSpritesIndices();

		// Place pairs at random. Read this as: for each pair we take a random sprite and put it at two random cards
		for (int numPairs = numCards / 2, nPair = 0; nPair < numPairs; nPair++) { // The number of pairs is numCards/2
			// Card 1 (Do not use a while loop, as the number of iterations is not clear. Use a for loop with many iterations, hopefully it will always break)
			bool isPlaced1 = false;
			for (int i = 0; i < 10000; i++) {
				int nCard = Random.Range(0, numCards); // The targeted card
				if (cards[nCard].PictureIndex < 0) { // Card slot is not occupied yet, place the sprite here
					cards[nCard].PictureIndex = spritesIndices[nPair];
					isPlaced1 = true;
					break;
				}
			}
			if (!isPlaced1) {
				Debug.LogError("Couldn't place card 1 of pair " + nPair);
			}

			// Card 2
			bool isPlaced2 = false;
			for (int i = 0; i < 10000; i++) {
				int nCard = Random.Range(0, numCards); // The targeted card
				if (cards[nCard].PictureIndex < 0) { // Card slot is not occupied yet, place the sprite here
					cards[nCard].PictureIndex = spritesIndices[nPair];
					isPlaced2 = true;
					break;
				}
			}
			if (!isPlaced2) {
				Debug.LogError("Couldn't place card 2 of pair " + nPair);
			}
		}
	}

	/// <summary>
	/// Returns numCards/2 distinct picture indices; relies on numCards ≤ 2 ×
	/// prefabsPictures.Length, enforced in OnAwake, or it never ends.
	/// </summary>
	private int[] GenerateParticipatingSpritesIndices() {
		List<int> list = new List<int>();
		int numPairs = numCards / 2;

		// Generate a list of random indices of sprites that will be participating in this game
		// Keep generating and adding random numbers, as long as there are not enough sprites (numCards/2 sprites are needed for numCards cards split into pairs)
		while (list.Count < numPairs) {
			int n = Random.Range(0, prefabsPictures.Length);
			if (!list.Contains(n)) { // Add only if no such a sprite is in the list yet
				list.Add(n);
			}
		}

		return list.ToArray();
	}

	private void ShowAllCards() {
		foreach (CardMemory card in cards) {
			card.IsOpen = true;
		}
	}
	IEnumerator HideCardsAndStartRoundAfterDelay() {
		yield return StartCoroutine(WaitForSecondsAndPauseIfNonInteractable(2));
		HideAllCards();
		timerDisplay.StartTimer();
	}
	/// <summary>
	/// Also the point where tapping is first enabled for the round.
	/// </summary>
	private void HideAllCards() {
		foreach (CardMemory card in cards) {
			card.IsOpen = false;
		}
		isAllowedToTapCards = true;

		AudioUtils.PlaySound(GetComponent<AudioSource>(), audioFlipCard);
	}

	public override void OnObjectTapped(GameObject obj) {
		if (isAllowedToTapCards) {
			CardMemory card = GetCardIfObjectIsCard(obj);
			if (null != card) {
				OnCardTapped(card);
			}
		}
	}

	private CardMemory GetCardIfObjectIsCard(GameObject obj) {
		foreach (CardMemory card in cards) {
			if (card.IsObjectPartOfCard(obj)) {
				return card;
			}
		}
		return null; // Object is not a card
	}

	/// <summary>
	/// Tapping an already open card only plays the wrong-tap sound and does not count as a pick.
	/// </summary>
	private void OnCardTapped(CardMemory card) {
		if (card.IsOpen) {
			AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
			return;
		}

		card.IsOpen = true;

		AudioUtils.PlaySound(GetComponent<AudioSource>(), audioFlipCard);

		if (null == firstOpenedCard) { // There was no card opened before, so mark it as the first one now
			firstOpenedCard = card;
		} else { // There was a card opened before, so this the second card that was opened now
			OnSecondCardOpened(card);
		}
	}

	/// <summary>
	/// On a match both cards stay open, which is how AreAllCardsOpened later detects victory.
	/// </summary>
	private void OnSecondCardOpened(CardMemory card) {
		if (card.PictureIndex == firstOpenedCard.PictureIndex) {
			isAllowedToTapCards = true;
			// Cards match - play exciting sound
			AudioUtils.PlayRandomSound(GetComponent<AudioSource>(), Assets.Instance.audioCorrect);
			CheckVictory();
		} else {
			// Pair doesn't match - play failure sound
			AudioUtils.PlaySound(GetComponent<AudioSource>(), audioWrongPair);
			// Hide cards after a delay
			StartCoroutine(HideCardsAfterDelay(firstOpenedCard, card));
		}
		// Reset in both branches so the next tap starts a new pair, even while a mismatched pair
		// is still waiting to close.
		firstOpenedCard = null; // Allow opening a new pair
	}

	/// <summary>
	/// Tapping stays blocked for the one second the mismatched pair is visible, so no third card
	/// can be opened meanwhile.
	/// </summary>
	IEnumerator HideCardsAfterDelay(CardMemory card1, CardMemory card2) {
		isAllowedToTapCards = false;
		yield return new WaitForSeconds(1);
		card1.IsOpen = false;
		card2.IsOpen = false;

		AudioUtils.PlaySound(GetComponent<AudioSource>(), audioFlipCard);

		isAllowedToTapCards = true;
	}

	protected override bool AreVictoryConditionsMet() {
		return AreAllCardsOpened();
	}
	/// <summary>
	/// Victory means every card is face up, since matched cards are never closed again.
	/// </summary>
	private bool AreAllCardsOpened() {
		foreach (CardMemory card in cards) {
			if (!card.IsOpen) {
				return false;
			}
		}
		return true;
	}

	protected override void OnRoundWon() {
		timerDisplay.StopTimer();
		base.OnRoundWon();
	}
}
