/*
 * Runs a find-and-tap round on a table of tiles. Each round picks distinct sprite types, fixes the
 * target type and shows it framed to the left of the table. It then fills every tile with a random
 * participating type and counts the targets in numToMark, forcing at least one. A first tap on a
 * target tile highlights it and lowers numToMark, and reaching zero wins the round and stops the
 * timer. sprites, needToMarkSprite and hasMarkedSprite share indexes with bgTiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCorrectionTask : GameWithTable
{
	/// <summary>
	/// Clamped to prefabSprites.Length each round, and the clamped value is written back to this
	/// field.
	/// </summary>
	public int spriteTypesPerRound = 4;

	public tk2dSprite[] prefabSprites;
	public tk2dSprite prefabSpriteToMark;
	public bool pickRandomSpriteToMark;

	/// <summary>
	/// A frame around the sprite type to mark
	/// </summary>
	public tk2dSprite prefabSpriteToMarkBg;

	private GameObject spriteToMark;
	private GameObject spriteToMarkBg;
	
	/// <summary>
	/// Several random sprites (as prefabs) will appear in the scene. Some or all of them will be replaced with a specific sprite to detect.
	/// </summary>
	private tk2dSprite[] participatingSpriteTypes;
	
	/// <summary>
	/// Store refs to sprites that we will tap on.
	/// </summary>
	private tk2dSprite[] sprites;
	
	/// <summary>
	/// TRUE at the index that has a sprite to mark.
	/// </summary>
	private bool[] needToMarkSprite;

	/// <summary>
	/// FALSE at may go to TRUE on tap correctly.
	/// </summary>
	private bool[] hasMarkedSprite;

	/// <summary>
	/// Highlight shown over a correctly tapped sprite.
	/// </summary>
	public tk2dSprite prefabSpriteHighlight;

	private int numToMark = 0;
	
	protected override void StartNewRound()
	{
		CleanUp();
		
		SelectParticipatingSpriteTypes();
		
		if (pickRandomSpriteToMark) {
			// Random mode overwrites the prefabSpriteToMark field, so the target can change every
			// round.
			prefabSpriteToMark = participatingSpriteTypes[Random.Range(0, participatingSpriteTypes.Length)];
		} else {
			EnsureParticipatingSpritesHaveSpriteToMark();
		}

		ShowSpriteToMark();
		GenerateRandomSpritesSequence();
		
		timerDisplay.ShowTimer();
		timerDisplay.StartTimer();

		OnNewRoundStarted();
	}

	private void CleanUp()
	{
		// Highlights are parented to these sprites, so destroying a sprite's GameObject removes
		// its highlight too.
		if (null != sprites) {
			foreach (tk2dSprite sprite in sprites) {
				Destroy(sprite.gameObject);
			}
		}
		sprites = null;
		needToMarkSprite = null;
		hasMarkedSprite = null;
		numToMark = 0;
	}

	private void SelectParticipatingSpriteTypes()
	{
		// Example: with 4 requested and 3 prefabs, 3 types take part.
		spriteTypesPerRound = Mathf.Min(spriteTypesPerRound, prefabSprites.Length);
		participatingSpriteTypes = new tk2dSprite[spriteTypesPerRound];
		var unusedSpriteTypes = new List<tk2dSprite>(prefabSprites);
		for (int i = 0; i < spriteTypesPerRound; i++) {
			// Drawing without replacement: each chosen type is removed, so all participating types
			// are distinct.
			int randomUnusedTypeIndex = Random.Range(0, unusedSpriteTypes.Count);
			participatingSpriteTypes[i] = unusedSpriteTypes[randomUnusedTypeIndex];
			unusedSpriteTypes.RemoveAt(randomUnusedTypeIndex);
		}
	}
	
	private void EnsureParticipatingSpritesHaveSpriteToMark()
	{
		// Compared by reference. If the target is missing, slot 0 is overwritten with it.
		bool fail = (-1 == System.Array.IndexOf(participatingSpriteTypes, prefabSpriteToMark));
		if (fail) {
			participatingSpriteTypes[0] = prefabSpriteToMark;
		}
	}

	private void ShowSpriteToMark()
	{
		// Worked numbers: with a centre x of 0, fieldMaxWidth 2 and tileSize 0.4, x = 0 − 1 − 0.24
		// = −1.24, just left of the table.
		Vector3 posSpriteToMark = new Vector3(tableCenterPos.x - fieldMaxWidth * 0.5f - tileSize * 0.6f, tableCenterPos.y, tableCenterPos.z);
		if (null != spriteToMark) {
			Destroy(spriteToMark);
			spriteToMark = null;
		}
		spriteToMark = (GameObject)Instantiate(prefabSpriteToMark.gameObject, posSpriteToMark, Quaternion.identity);
		ScaleSpriteToFitSize(spriteToMark, tileSize);
		
		if (null != spriteToMarkBg) {
			Destroy(spriteToMarkBg);
			spriteToMarkBg = null;
		}
		spriteToMarkBg = (GameObject)Instantiate(prefabSpriteToMarkBg.gameObject, posSpriteToMark + new Vector3(0f, 0f, 0.1f), Quaternion.identity);
		// The frame is 1.4 tiles wide and sits 0.1 further in z than the target sprite.
		ScaleSpriteToFitSize(spriteToMarkBg, tileSize * 1.4f);
	}

	private void GenerateRandomSpritesSequence()
	{
		sprites = new tk2dSprite[numTiles];
		needToMarkSprite = new bool[numTiles];
		hasMarkedSprite = new bool[numTiles];
		for (int i = 0; i < numTiles; i++) {
			 tk2dSprite prefabSprite;
			 
			 // if no other sprite was hidden behind this specific type, force it to appear on the last tile
			 if (0 == numToMark && i == numTiles - 1) {
			 	prefabSprite = prefabSpriteToMark;
			 } else {
			 	prefabSprite = participatingSpriteTypes[Random.Range(0, participatingSpriteTypes.Length)];
			 }

			 if (prefabSprite == prefabSpriteToMark) {
				needToMarkSprite[i] = true;
				++numToMark;
			}

			// Each sprite sits over its background tile, offset −0.1 in z.
			sprites[i] = ((GameObject)Instantiate(prefabSprite.gameObject, bgTiles[i].transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity)).GetComponent<tk2dSprite>();
			ScaleSpriteToFitSize(sprites[i].gameObject, tileSize);
		}
	}

	public override void OnObjectTapped(GameObject obj)
	{
		int tileIndex = GetTileIndexFromTappedObj(obj);
		if (-1 != tileIndex) {
			// A tap on a non-target tile, or a repeat tap on a target already marked, plays the
			// wrong-tap sound.
			if (needToMarkSprite[tileIndex] && !hasMarkedSprite[tileIndex]) {
				hasMarkedSprite[tileIndex] = true;
				tk2dSprite highlightedSprite = ((GameObject)Instantiate(prefabSpriteHighlight.gameObject, sprites[tileIndex].transform.position + new Vector3(0f, 0f, -0.1f), Quaternion.identity)).GetComponent<tk2dSprite>();
				ScaleSpriteToFitSize(highlightedSprite.gameObject, tileSize);
				// The highlight is parented so that CleanUp removes it with its sprite.
				highlightedSprite.transform.parent = sprites[tileIndex].transform;
				numToMark--;
				// Victory is checked before the sound is chosen, so the final correct tap stops
				// the timer instead of playing a correct sound.
				CheckVictory();
				if (!isRoundWon) {
					AudioUtils.PlayRandomSound(GetComponent<AudioSource>(), Assets.Instance.audioCorrect);
				} else {
					timerDisplay.StopTimer();
				}
			} else {
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
			}
		}
	}

	private int GetTileIndexFromTappedObj(GameObject obj)
	{
		tk2dSprite someSprite = obj.GetComponent<tk2dSprite>();
		if (null == someSprite) {
			return -1;
		}
		
		// A tap on either the sprite or the background tile under it maps to the same index,
		// because sprites[i] is placed over bgTiles[i].
		int indexInSprites = System.Array.IndexOf(sprites, someSprite);
		if (-1 != indexInSprites) {
			return indexInSprites;
		}
		// Returns -1 when the sprite is in neither array.
		return System.Array.IndexOf(bgTiles, someSprite);
	}
	
	protected override bool AreVictoryConditionsMet()
	{
		return 0 == numToMark;
	}
}
