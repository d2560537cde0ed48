/*
 * Builds a rows×columns grid of square background tiles at awake, sized to fit
 * fieldMaxWidth×fieldMaxHeight and centered on tableCenterPos. Subclasses get the tile count, tile
 * size, tile objects and a placedSprites slot array. They must call base.OnAwake before using
 * these.
 */
using UnityEngine;

public abstract class GameWithTable : Game
{
	private float fieldWidth;
	private float fieldHeight;
	
	public int columns;
	public int rows;
	
	protected int numTiles;
	protected float tileSize;
	protected float tileBgScale;
	
	protected tk2dSprite[] bgTiles;
	
	protected GameObject[] placedSprites;
	
	public tk2dSprite prefabTileBg;

	public float fieldMaxWidth = 2.4f;
	public float fieldMaxHeight = 1.6f;
	public float tileRelativeSpacing = 0.05f;
	
	public Vector3 tableCenterPos = new Vector3(0, 0.2f, 0);

	protected override void OnAwake()
	{
		base.OnAwake();
		
		numTiles = columns * rows;
		BuildTable();
	}
	
	private void BuildTable()
	{
		// Cells are square, sized by the tighter axis; for example, 6×4 in 2.4×1.6 gives 0.4
		// either way.
		float tileWidth = fieldMaxWidth / columns;
		float tileHeight = fieldMaxHeight / rows;
		tileSize = Mathf.Min(tileHeight, tileWidth);

		fieldWidth = tileSize * columns;
		fieldHeight = tileSize * rows;
		
		bgTiles = new tk2dSprite[numTiles];
		
		// Shrinks each background so the rows plus the spacing fill the field, leaving gaps. With
		// 4 rows, spacing 0.05 and height 1.6, 1.6/4.15 ≈ 0.386. The scale uses the prefab's
		// width.
		float bgTileHeight = fieldHeight / (rows + tileRelativeSpacing * (rows - 1));
		tileBgScale = bgTileHeight / prefabTileBg.GetBounds().size.x;
		
		// k counts in row-major order, so bgTiles[row*columns+col] is the tile at that row and
		// column.
		for (int row = 0, k = 0; row < rows; ++row)
			for (int col = 0; col < columns; ++col, ++k)
			{
				float tileX = tileSize * (0.5f + col) - fieldWidth * 0.5f;
				float tileY = fieldHeight * 0.5f - tileSize * (0.5f + row);
				Vector3 bgTilePos = new Vector3(tileX, tileY, 0) + tableCenterPos;
				
				var bgTile = ((GameObject)Instantiate(prefabTileBg.gameObject, bgTilePos, Quaternion.identity)).
					GetComponent<tk2dSprite>();
				bgTile.transform.localScale = new Vector3(tileBgScale, tileBgScale, tileBgScale);
				bgTile.transform.parent = transform;
				
				bgTiles[k] = bgTile;
			}
	}

	protected void ScaleSpriteToFitSize(GameObject sprite, float reqSize)
	{
		Bounds bounds = Unity3dUtils.GetBoundsOfObjectWithItsChildren(sprite);
		Vector3 size = bounds.size;
		float maxDisplayedSize = Mathf.Max(size.x, size.y);
		// The larger of width and height becomes 80% of reqSize, multiplying the scale the object
		// already has.
		float scaleFraction = reqSize * 0.8f / maxDisplayedSize;
		sprite.transform.localScale = sprite.transform.localScale * scaleFraction;
	}	
}
