/*
 * A sequence-tapping game on the grid built by GameWithTable. At awake, the sequence array is
 * trimmed to the tile count, each sprite is scaled to a tile, and a tile background is placed left
 * of the grid to hold the tip. Each round scatters the sequence over distinct random tiles,
 * recorded in placedSprites by tile index, and shows a copy of the expected sprite on the tip. A
 * tap counts if it hits that sprite, a child of it, or its tile. The first correct tap starts the
 * timer and the last one ends the round.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class GameSchulteTable : GameWithTable
{
	public GameObject[] spritesCorrectSequence;
	
	private int sequenceStep;
	
	private float nextSpriteTipSize = 0.25f;
	private float nextSpriteTipScale;
	private Vector3 nextSpriteTipPos;
	private GameObject nextSpriteTip;
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		// Order matters: extras beyond numTiles are destroyed before scaling, so every remaining
		// sprite gets a tile. Scaling happens once here, because reshuffling only moves the
		// sprites.
		EnsureEnoughSprites();
		CropUnneededSprites();
		ScaleSpritesToFitTileSize();
		CreateNextSpriteTip();
	}
	
	private void EnsureEnoughSprites()
	{
		if (numTiles > spritesCorrectSequence.Length)
			Debug.LogError("spritesCorrectSequence contains " + spritesCorrectSequence.Length +
				" sprites instead of " + numTiles);
	}
	
	private void CropUnneededSprites()
	{
		if (numTiles < spritesCorrectSequence.Length)
		{
			for (int i = numTiles; i < spritesCorrectSequence.Length; ++i)
			{
				Destroy(spritesCorrectSequence[i]);
				spritesCorrectSequence[i] = null;
			}
			GameObject[] newArr = new GameObject[numTiles];
			System.Array.Copy(spritesCorrectSequence, newArr, numTiles);
			spritesCorrectSequence = newArr;
		}
	}
	
	protected override void StartNewRound()
	{
		ReshuffleSprites();
		
		sequenceStep = 0;
		
		ShowNextSpriteTip();
		
		timerDisplay.ShowTimer();
		timerDisplay.ResetTimer();
	}
	
	private void ReshuffleSprites()
	{
		placedSprites = new GameObject[numTiles];
		// Holds the free tile indices; each pick removes its index, so no two sprites share a
		// tile. Sprites sit 0.1 off the tile on z.
		var positions = new System.Collections.Generic.List<int>(numTiles);
		for (int i = 0; i < numTiles; ++i)
			positions.Add(i);
		
		foreach (var sprite in spritesCorrectSequence)
		{
			int newPos = positions[Random.Range(0, positions.Count)];
			positions.Remove(newPos);
			sprite.transform.position = bgTiles[newPos].transform.position + new Vector3(0, 0, -0.1f);
			placedSprites[newPos] = sprite;
		}
	}
	
	private void ScaleSpritesToFitTileSize()
	{
		foreach (var sprite in spritesCorrectSequence)
			ScaleSpriteToFitSize(sprite, tileSize);
	}
	
	private void CreateNextSpriteTip()
	{
		// The tip background uses the tile prefab scaled to 0.25 wide, with a 0.05 gap left of the
		// max field. For example, with fieldMaxWidth 2.4 and center x 0, x = -1.2 - 0.125 - 0.05 =
		// -1.375.
		nextSpriteTipScale = nextSpriteTipSize / prefabTileBg.GetBounds().size.x;
		float posX = tableCenterPos.x - fieldMaxWidth * 0.5f - nextSpriteTipSize * 0.5f
			- 0.05f;
		float posY = tableCenterPos.y;
		nextSpriteTipPos = new Vector3(posX, posY, 0);
		var spriteNextArrow = ((GameObject)Instantiate(prefabTileBg.gameObject, nextSpriteTipPos, Quaternion.identity)).
			GetComponent<tk2dSprite>();
		spriteNextArrow.transform.localScale = new Vector3(nextSpriteTipScale, nextSpriteTipScale,
			nextSpriteTipScale);
		spriteNextArrow.transform.parent = transform;
	}
	
	private void ShowNextSpriteTip()
	{
		GameObject objToShow = spritesCorrectSequence[sequenceStep];
		
		if (null != nextSpriteTip)
		{
			Destroy(nextSpriteTip);
			nextSpriteTip = null;
		}
		
		// The tip is a fresh copy of the expected sprite, which already has tile scale, so the fit
		// rescales from that.
		nextSpriteTip = (GameObject)Instantiate(objToShow,
			nextSpriteTipPos + new Vector3(0, 0, -0.1f), Quaternion.identity);
		ScaleSpriteToFitSize(nextSpriteTip, nextSpriteTipSize);
	}
	
	public override void OnObjectTapped(GameObject obj)
	{
		if (IsTapOnSpriteOrItsChildren(spritesCorrectSequence[sequenceStep], obj))
			OnCorrectTap();
		else
		{
			var sprite = obj.GetComponent<tk2dSprite>();
			if (null == sprite)
				return;
			// -1 when the tapped sprite is not a background tile, which the check below treats as
			// a miss; a miss only plays a sound and keeps the step.
			int idx = System.Array.IndexOf(bgTiles, sprite);
			if (IsTileUnderCurSpriteInSequence(idx))
				OnCorrectTap();
			else
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
		}
	}
	
	private bool IsTapOnSpriteOrItsChildren(GameObject sprite, GameObject tappedSprite)
	{
		if (sprite == tappedSprite)
			return true;
		else
			foreach (Transform child in sprite.transform)
				if (IsTapOnSpriteOrItsChildren(child.gameObject, tappedSprite))
					return true;
		return false;
	}
	
	private bool IsTileUnderCurSpriteInSequence(int tileIndex)
	{
		return tileIndex != -1 && (placedSprites[tileIndex] == spritesCorrectSequence[sequenceStep]);
	}
	
	private void OnCorrectTap()
	{
		timerDisplay.StartTimerIfNotRunning();
		
		// Before the last sprite, the tip moves on to the next one. After the last sprite, the
		// victory check runs and the timer stops.
		if (++sequenceStep >= spritesCorrectSequence.Length)
			CheckVictory();
		if (!isRoundWon)
		{
			AudioUtils.PlayRandomSound(GetComponent<AudioSource>(), Assets.Instance.audioCorrect);
			ShowNextSpriteTip();
		}
		else
			timerDisplay.StopTimer();
	}
	
	protected override bool AreVictoryConditionsMet()
	{
		return sequenceStep >= spritesCorrectSequence.Length;
	}
}
