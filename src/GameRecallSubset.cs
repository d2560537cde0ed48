/*
 * Runs a two-step memory round. First the subclass fills the full set and the correct subset, and
 * the subset is shown alone in a shuffled grid. After OK, the full set is laid out and the player
 * toggles highlights on its sprites. OK then accepts only if the marked sprites equal the subset
 * exactly, while Back returns to the subset and clears the marks. Both views use one layout path
 * (shuffle a copy, size a grid, place and scale each sprite), and curStep decides which buttons
 * are drawn and whether taps count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class GameRecallSubset : Game
{
	enum Step
	{
		SHOWING_SUBSET,
		SHOWING_SET,
		WON,
		NUM_OF
	}

	public string subsetDisplayInstructions;
	public string fullSetDisplayInstructions;
	
	public float columnsToRowsRatio = 2f;
	public float maxTableHeight = 1.6f;
	public float maxTableWidth = 2.4f;
	
	/// <summary>
	/// Filled by the subclass's DetermineSetAndSubset at the start of each round; hiding and
	/// showing only toggle the sprites' renderers.
	/// </summary>
	protected List<tk2dSprite> spritesFullSet;
	protected List<tk2dSprite> spritesCorrectSubset;
	
	static private Vector3 tableCenter = new Vector3(0, 0.2f, 0);
	
	/// <summary>
	/// Row n gives {columns, rows} for n sprites, for n from 0 to 5; for example, 5 sprites give 3
	/// columns by 2 rows. Larger counts use the ratio loop.
	/// </summary>
	static int[,] simpleTableSizes =
	{
		{0, 0}, {1, 1}, {2, 1}, {3, 1}, {4, 1}, {3, 2}
	};
	
	private List<tk2dSprite> displayedSprites;
	private int tableColumns;
	private int tableRows;
	private float tableWidth;
	private float tableHeight;
	private float tileSize;
	private Step curStep;
	
	public SpriteHighlight prefabSpriteHighlight;
	private List<tk2dSprite> markedSprites;

	protected abstract void DetermineSetAndSubset();
	
	protected override void StartNewRound()
	{
		DetermineSetAndSubset();
		ShowSubset();
	}
	
	private void ShowSubset()
	{
		HideFullSet();
		UnmarkAllSprites();
		
		curStep = Step.SHOWING_SUBSET;

		ShowTableWithRandomlyPlacedSprites(spritesCorrectSubset);
		instructions = subsetDisplayInstructions;
	}
	
	private void SwitchToFullSet()
	{
		HideCorrectSubset();
		ShowFullSet();
		UnmarkAllSprites();
		
		curStep = Step.SHOWING_SET;
	}
	
	private void HideFullSet()
	{
		foreach (var sprite in spritesFullSet)
		{
			sprite.GetComponent<Renderer>().enabled = false;
		}
	}
	
	private void HideCorrectSubset()
	{
		foreach (var sprite in spritesCorrectSubset)
		{
			sprite.GetComponent<Renderer>().enabled = false;
		}
	}
	
	private void ShowFullSet()
	{
		ShowTableWithRandomlyPlacedSprites(spritesFullSet);
		instructions = fullSetDisplayInstructions;
	}
	
	private void ShowTableWithRandomlyPlacedSprites(List<tk2dSprite> sprites)
	{
		BuildReshuffledDisplayListFrom(sprites);
		DetermineDisplayTableSize();
		PutSpritesToTheirPositions();
	}
	
	private void BuildReshuffledDisplayListFrom(List<tk2dSprite> sprites)
	{
		displayedSprites = new List<tk2dSprite>(sprites);
		// Makes 2×count random swaps on a copy, so the caller's list keeps its order; draws that
		// pick the same index twice are skipped.
		int numSwaps = sprites.Count * 2;
		for (int i = 0; i < numSwaps; ++i)
		{
			int swapIndex1 = Random.Range(0, sprites.Count);
			int swapIndex2 = Random.Range(0, sprites.Count);
			if (swapIndex1 != swapIndex2)
			{
				var temp = displayedSprites[swapIndex1];
				displayedSprites[swapIndex1] = displayedSprites[swapIndex2];
				displayedSprites[swapIndex2] = temp;
			}
		}
	}
	
	private void DetermineDisplayTableSize()
	{
		int n = displayedSprites.Count;
		if (n < simpleTableSizes.GetLength(0))
		{
			tableColumns = simpleTableSizes[n, 0];
			tableRows = simpleTableSizes[n, 1];
		}
		else
		{
			tableRows = 0;
			tableColumns = 0;
			// Grows rows until the grid has room. For example, with ratio 2 and 7 sprites, 1 row
			// gives 2 columns (too few), and 2 rows give 4 columns (8 cells).
			while (tableColumns * tableRows < n)
			{
				tableRows++;
				tableColumns = (int)(tableRows * columnsToRowsRatio);
			}
		}
		float tableAspect = (float)tableColumns / tableRows;
		float maxTableAspect = maxTableWidth / maxTableHeight;
		// Fits the grid into the max box while keeping the cells square. A 4×2 grid has aspect 2,
		// which is wider than 2.4/1.6 = 1.5, so the width is 2.4, the height 1.2 and the tile size
		// 0.6.
		if (maxTableAspect < tableAspect)
		{
			tableWidth = maxTableWidth;
			tableHeight = tableWidth / tableAspect;
		}
		else
		{
			tableHeight = maxTableHeight;
			tableWidth = tableHeight * tableAspect;
		}
		tileSize = tableWidth / tableColumns;
	}
	
	private void PutSpritesToTheirPositions()
	{
		int index = 0;
		// Fills row by row, left to right, and stops when the sprites run out, so the last row may
		// be partly empty.
		for (int row = 0; row < tableRows && index < displayedSprites.Count; ++row)
			for (int col = 0; col < tableColumns && index < displayedSprites.Count; ++col, ++index)
				PutSpriteIntoTable(displayedSprites[index], row, col);
	}
	
	private void PutSpriteIntoTable(tk2dSprite sprite, int row, int column)
	{
		Vector3 pos = GetTableCellCenter(row, column);
		sprite.transform.position = pos;
		ScaleSpriteToFitSize(sprite.gameObject, tileSize);
		sprite.GetComponent<Renderer>().enabled = true;
	}

	protected void ScaleSpriteToFitSize(GameObject sprite, float reqSize)
	{
		Bounds bounds = Unity3dUtils.GetBoundsOfObjectWithItsChildren(sprite);
		Vector3 size = bounds.size;
		float maxDisplayedSize = Mathf.Max(size.x, size.y);
		// The larger of the bounds' width and height becomes 80% of reqSize. For example, a
		// 0.5-wide sprite with reqSize 0.6 gets its current scale multiplied by 0.96, so the
		// result depends on the scale it already has.
		float scaleFraction = reqSize * 0.8f / maxDisplayedSize;
		sprite.transform.localScale = sprite.transform.localScale * scaleFraction;
	}
	
	private Vector3 GetTableCellCenter(int row, int column)
	{
		// Columns run left to right and rows run top to bottom. In a 2.4-wide, 4-column table,
		// column 0 is at x = -1.2 + 0.3 = -0.9 before tableCenter is added.
		float x = -tableWidth * 0.5f + (column + 0.5f) * tableWidth / tableColumns;
		float y = tableHeight * 0.5f - (row + 0.5f) * tableHeight / tableRows;
		return new Vector3(x, y, 0) + tableCenter;
	}
	
	protected void UnmarkAllSprites()
	{
		// UnmarkSprite removes the sprite from markedSprites, so always taking index 0 empties the
		// list. On the first call the list is null, and this call just creates it.
		if (markedSprites != null)
			while (markedSprites.Count > 0)
				UnmarkSprite(markedSprites[0]);
		markedSprites = new List<tk2dSprite>();
	}
	
	private void UnmarkSprite(tk2dSprite sprite)
	{
		var child = sprite.GetComponentInChildren<SpriteHighlight>();
		if (null != child)
		{
			// Detached, since Destroy waits for the frame's end and the sprite may be measured before.
			child.transform.parent = null;
			Destroy(child.gameObject);
		}
		markedSprites.Remove(sprite);
	}
	
	public override void OnObjectTapped(GameObject obj)
	{
		// Taps are ignored except while the full set is shown, and only sprites of the full set
		// can be toggled.
		if (curStep == Step.SHOWING_SET)
		{
			var sprite = obj.GetComponent<tk2dSprite>();
			OnSpriteTapped(sprite);
		}
	}
	
	private void OnSpriteTapped(tk2dSprite sprite)
	{
		if (null != sprite && spritesFullSet.Contains(sprite))
			ToggleSpriteMarkedState(sprite);
	}
	
	private void ToggleSpriteMarkedState(tk2dSprite sprite)
	{
		if (markedSprites.Contains(sprite))
		{
			UnmarkSprite(sprite);
		}
		else
		{
			markedSprites.Add(sprite);
			// The highlight is offset by 0.1 on z from the sprite. It is scaled to 1.2 tiles, so
			// it fits 96% of a tile while the sprite fits 80%. It is scaled before parenting, so
			// the size is measured on its own bounds.
			Vector3 pos = sprite.transform.position + new Vector3(0, 0, 0.1f);
			GameObject obj = (GameObject)Instantiate(prefabSpriteHighlight.gameObject, pos, Quaternion.identity);

			var spriteHighlight = obj.GetComponent<SpriteHighlight>();
			ScaleSpriteToFitSize(spriteHighlight.gameObject, tileSize * 1.2f);
			spriteHighlight.transform.parent = sprite.transform;
		}
	}
	
	protected override void DrawCustomGameGUI()
	{
		if (curStep == Step.SHOWING_SET)
		{
			// OK is drawn only once something is marked. A wrong answer plays the wrong sound and
			// voice but keeps the marks. A right answer moves to WON, where neither button is
			// drawn.
			if (markedSprites.Count > 0)
			{
				if (GUIUtils.DrawButton(rectBtnNext, string.Empty, CustomStyle.BTN_OK))
				{
					CheckVictory();
					if (!isRoundWon)
					{
						AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioWrongTap);
						Assets.Instance.voiceWrong.Say(GetComponent<AudioSource>());
					}
					else
						curStep = Step.WON;
				}
			}
			
			if (GUIUtils.DrawButton(rectBtnBack, string.Empty, CustomStyle.BTN_PREV))
			{
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
				ShowSubset();
			}
		}
		else if (curStep == Step.SHOWING_SUBSET)
		{
			if (GUIUtils.DrawButton(rectBtnNext, string.Empty, CustomStyle.BTN_OK))
			{
				AudioUtils.PlaySound(GetComponent<AudioSource>(), Assets.Instance.audioButtonPress);
				SwitchToFullSet();
			}
		}
	}
	
	protected override bool AreVictoryConditionsMet()
	{
		return IsSubsetEqualToMarkedList();
	}
	
	private bool IsSubsetEqualToMarkedList()
	{
		// Equal counts plus containment mean set equality, because toggling never adds a sprite to
		// markedSprites twice.
		if (markedSprites.Count != spritesCorrectSubset.Count)
			return false;
		foreach (var sprite in markedSprites)
			if (!spritesCorrectSubset.Contains(sprite))
				return false;
		return true;
	}
}
