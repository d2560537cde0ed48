/*
 * Stores a rectangular grid of hexagonal tiles with one byte variant per tile, indexed row-major
 * as row * columns + column. A parallel six-bit mask per tile records which neighbors share its
 * variant. Odd columns sit half a tile lower than even ones, so neighbor offsets depend on column
 * parity. The constructor builds every mask once, and SetTileVariant then recomputes only the
 * changed tile and its neighbors. Traversal helpers pass each visited tile to a ProcessTile
 * callback, and range queries use GetHexDistanceBetweenTiles.
 */
using UnityEngine;

public class HexField
{
	private int rows;
	private int columns;
	private int area;
	/// <summary>
	/// The constructor stores the caller's array reference itself, and SetTileVariant writes into
	/// it in place.
	/// </summary>
	private byte[] tileVariants;
	/// <summary>
	/// Bit n is set when the neighbor in HexTileNeighbor direction n has the same variant, or when
	/// it lies off the grid and the border counts as a neighbor.
	/// </summary>
	private byte[] tileNeighborsBitsets;
	public HexField(int rows, int columns) : this(new byte[rows * columns], rows, columns)
	{
	}
	public HexField(byte[] tileVariants, int rows, int columns)
	{
		this.rows = rows;
		this.columns = columns;
		area = rows * columns;
		if (tileVariants.Length != area)
			Debug.LogError("tileVariants array parameter of HexField constructor must have length " + area + " but it has " + tileVariants.Length);
		this.tileVariants = tileVariants;
		InitNeighborsBitsets();
	}
	public byte[] TileVariantsByteArray
	{
		get
		{
			// This is the live array, so writing through it leaves the neighbor masks stale;
			// SetTileVariant refreshes them.
			return tileVariants;
		}
	}
	public byte[] TileNeighborsBitsetArray
	{
		get
		{
			return tileNeighborsBitsets;
		}
	}
	/// <summary>
	/// Called from the base constructor, so an override runs before any derived constructor body
	/// and must not rely on derived fields. Returning false makes off-grid directions count as
	/// non-matching.
	/// </summary>
	protected virtual bool ConsiderBorderAsNeighborForTileVariant(byte variant)
	{
		return true;
	}
	public byte GetNeighborsBitsetOfTile(int tileIndex)
	{
		return tileNeighborsBitsets[tileIndex];
	}
	public byte GetVariantOfTile(int tileIndex)
	{
		return tileVariants[tileIndex];
	}
	private void InitNeighborsBitsets()
	{
		tileNeighborsBitsets = new byte[area];
		for (int row = 0, index = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				tileNeighborsBitsets[index] = GetNeighborsBitsetForTile(row, column, index);
				index++;
			}
		}
	}
	private byte GetNeighborsBitsetForTile(int row, int column, int index)
	{
		byte centerVariant = tileVariants[index];
		bool considerBorderAsNeighbor = ConsiderBorderAsNeighborForTileVariant(centerVariant);
		// For example, the tile at row 0, column 0 with the border counted gets BOTTOM,
		// BOTTOM_LEFT and TOP_LEFT from the border, which is bits 3 to 5 or 56, plus any in-grid
		// neighbors that match.
		byte neighborsBitset = 0;
		if ((column & 1) == 0)
		{
			// if column is even
			bool top_in_bounds				= row < rows - 1;
			// In an even column, the side neighbors in the adjacent columns are at rows row and
			// row + 1.
			bool topRight_in_bounds			= row < rows - 1 && column < columns - 1;
			bool bottomRight_in_bounds		= column < columns - 1;
			bool bottom_in_bounds			= row > 0;
			bool bottomLeft_in_bounds		= column > 0;
			bool topLeft_in_bounds			= row < rows - 1 && column > 0;
			if (top_in_bounds && tileVariants[index + columns] == centerVariant || !top_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.TOP);

			if (topRight_in_bounds && tileVariants[index + columns + 1] == centerVariant || !topRight_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.TOP_RIGHT);

			if (bottomRight_in_bounds && tileVariants[index + 1] == centerVariant || !bottomRight_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.BOTTOM_RIGHT);

			if (bottom_in_bounds && tileVariants[index - columns] == centerVariant || !bottom_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.BOTTOM);

			if (bottomLeft_in_bounds && tileVariants[index - 1] == centerVariant || !bottomLeft_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.BOTTOM_LEFT);

			if (topLeft_in_bounds && tileVariants[index + columns - 1] == centerVariant || !topLeft_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.TOP_LEFT);
		}
		else
		{
			// if column is odd
			bool top_in_bounds				= row < rows - 1;
			bool topRight_in_bounds			= column < columns - 1;
			bool bottomRight_in_bounds		= row > 0 && column < columns - 1;
			bool bottom_in_bounds			= row > 0;
			bool bottomLeft_in_bounds		= row > 0;
			// An odd column is never column 0, so its left neighbor at the same row always exists.
			// Its lower side neighbors are at row - 1.
			bool topLeft_in_bounds			= true;

			if (top_in_bounds && tileVariants[index + columns] == centerVariant || !top_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.TOP);

			if (topRight_in_bounds && tileVariants[index + 1] == centerVariant || !topRight_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.TOP_RIGHT);

			if (bottomRight_in_bounds && tileVariants[index - columns + 1] == centerVariant || !bottomRight_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.BOTTOM_RIGHT);

			if (bottom_in_bounds && tileVariants[index - columns] == centerVariant || !bottom_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.BOTTOM);

			if (bottomLeft_in_bounds && tileVariants[index - columns - 1] == centerVariant || !bottomLeft_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.BOTTOM_LEFT);

			if (topLeft_in_bounds && tileVariants[index - 1] == centerVariant || !topLeft_in_bounds && considerBorderAsNeighbor)
				neighborsBitset |= (byte)(1 << (int)HexTileNeighbor.TOP_LEFT);
		}

		return neighborsBitset;
	}
	/// <summary>
	/// Bit positions in the neighbor masks, running clockwise from TOP; NUM_OF is the number of
	/// directions, not a direction.
	/// </summary>
	private enum HexTileNeighbor : int
	{
		TOP = 0,
		TOP_RIGHT = 1,
		BOTTOM_RIGHT = 2,
		BOTTOM = 3,
		BOTTOM_LEFT = 4,
		TOP_LEFT = 5,
		NUM_OF = 6
	}
	public void SetTileVariant(int tileIndex, byte newTileVariant)
	{
		tileVariants[tileIndex] = newTileVariant;
		// Row and column are recovered from the index. The neighbors are recomputed afterwards
		// because each of their masks compares against this tile's variant.
		tileNeighborsBitsets[tileIndex] = GetNeighborsBitsetForTile(tileIndex / columns, tileIndex % columns, tileIndex);
		UpdateAreaAroundIndex(tileIndex);
	}
	private void UpdateAreaAroundIndex(int index)
	{
		ProcessTile recalcNeighborsDataForAreaAroundIndex = delegate (int r, int c, int i) {
			tileNeighborsBitsets[i] = GetNeighborsBitsetForTile(r, c, i);
		};

		ForAllTileNeighbors(index, recalcNeighborsDataForAreaAroundIndex);
	}
	public delegate void ProcessTile(int row, int column, int index);
	/// <summary>
	/// Calls processTile once per in-grid neighbor, in the order TOP, TOP_RIGHT, BOTTOM_RIGHT,
	/// BOTTOM, BOTTOM_LEFT, TOP_LEFT, using the same parity rules as the mask computation. The tile
	/// itself is not visited.
	/// </summary>
	public void ForAllTileNeighbors(int index, ProcessTile processTile)
	{
		int row = index / columns;
		int column = index % columns;

		if ((column & 1) == 0)
		{
			bool top_in_bounds				= row < rows - 1;
			bool topRight_in_bounds			= row < rows - 1 && column < columns - 1;
			bool bottomRight_in_bounds		= column < columns - 1;
			bool bottom_in_bounds			= row > 0;
			bool bottomLeft_in_bounds		= column > 0;
			bool topLeft_in_bounds			= row < rows - 1 && column > 0;

			if (top_in_bounds)
				processTile(row + 1, column, index + columns);

			if (topRight_in_bounds)
				processTile(row + 1, column + 1, index + columns + 1);

			if (bottomRight_in_bounds)
				processTile(row, column + 1, index + 1);

			if (bottom_in_bounds)
				processTile(row - 1, column, index - columns);

			if (bottomLeft_in_bounds)
				processTile(row, column - 1, index - 1);

			if (topLeft_in_bounds)
				processTile(row + 1, column - 1, index + columns - 1);
		}
		else
		{
			bool top_in_bounds				= row < rows - 1;
			bool topRight_in_bounds			= column < columns - 1;
			bool bottomRight_in_bounds		= row > 0 && column < columns - 1;
			bool bottom_in_bounds			= row > 0;
			bool bottomLeft_in_bounds		= row > 0;
			bool topLeft_in_bounds			= true;

			if (top_in_bounds)
				processTile(row + 1, column, index + columns);

			if (topRight_in_bounds)
				processTile(row, column + 1, index + 1);

			if (bottomRight_in_bounds)
				processTile(row - 1, column + 1, index - columns + 1);

			if (bottom_in_bounds)
				processTile(row - 1, column, index - columns);

			if (bottomLeft_in_bounds)
				processTile(row - 1, column - 1, index - columns - 1);

			if (topLeft_in_bounds)
				processTile(row, column - 1, index - 1);
		}
	}
	public void ForAllTileNeighborsAndTileItself(int index, ProcessTile processTile)
	{
		ForAllTileNeighbors(index, processTile);
		processTile(index / columns, index % columns, index);
	}
	/// <summary>
	/// Scans the box of rows and columns within range, clamped to the grid, and keeps tiles whose
	/// hex distance is at most range. The box holds every such tile because one step changes row
	/// and column by at most one each. The start tile is included, and tiles are visited in
	/// row-major order.
	/// </summary>
	public void ForAllTilesInRangeOf(int index, int range, ProcessTile processTile)
	{
		int row = index / columns;
		int column = index % columns;

		int column_from = Mathf.Max(0, column - range);
		int column_to = Mathf.Min(columns - 1, column + range);

		int row_from = Mathf.Max(0, row - range);
		int row_to = Mathf.Min(rows - 1, row + range);

		for (int rowCur = row_from; rowCur <= row_to; rowCur++) {
		for (int columnCur = column_from; columnCur <= column_to; columnCur++) {
			if (GetHexDistanceBetweenTiles(row, column, rowCur, columnCur) > range)
				continue;

			int curIndex = rowCur * columns + columnCur;
			processTile(rowCur, columnCur, curIndex);
		}}
	}
	public int GetHexDistanceBetweenTiles(int index1, int index2)
	{
		int row1 = index1 / columns;
		int column1 = index1 % columns;
		int row2 = index2 / columns;
		int column2 = index2 % columns;
		return GetHexDistanceBetweenTiles(row1, column1, row2, column2);
	}
	/// <summary>
	/// Converts offset coordinates to axial ones. x is the column difference, and y is the row
	/// difference after subtracting (column + 1) / 2, which undoes the odd-column shift. When x and
	/// y have the same sign the distance is |x + y|, otherwise max(|x|, |y|). Example: from row 0,
	/// column 0 to row 0, column 2 gives x = 2 and y = -1, so the distance is 2.
	/// </summary>
	public static int GetHexDistanceBetweenTiles(int row1, int column1, int row2, int column2)
	{
		int x = column2 - column1;
		int y = row2 - (column2+1)/2 - row1 + (column1+1)/2;

		if (x * y >= 0)
			return Mathf.Abs(x + y);
		else
			return Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));
	}
	public virtual void CleanUp()
	{
	}
}
