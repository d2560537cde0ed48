/*
 * Checks the hex grid's neighbour masks, walks and distances, the choice and turn of tile models
 * from a six-bit mask, and the math helpers. A plain HexField starts with every mask at 63, while
 * the subclass, by treating borders as no neighbour, drops bits at the grid's edges. Visited turns
 * any walk into the indices it reports, in order, so tests either compare that order or sort it
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HexAndMathTests
{
	// Mask bits, clockwise from the top: 1 top, 2 top right, 4 bottom right, 8 bottom, 16 bottom left, 32 top left.
	class HexFieldWithoutBorders : HexField
	{
		public HexFieldWithoutBorders(byte[] variants, int rows, int columns) : base(variants, rows, columns) {}
		protected override bool ConsiderBorderAsNeighborForTileVariant(byte variant) { return false; }
	}

	/// <summary>
	/// Collects the index each callback reports and ignores row and column.
	/// </summary>
	static int[] Visited(Action<HexField.ProcessTile> walk)
	{
		var tiles = new List<int>();
		walk((row, column, index) => tiles.Add(index));
		return tiles.ToArray();
	}

	[Fact]
	public void NeighbourMasksFollowColumnsBordersAndChanges()
	{
		// 3 rows x 4 columns; even columns sit half a tile higher than odd ones.
		var open = new HexFieldWithoutBorders(new byte[12], 3, 4);
		// Tile index is row * columns + column: tile 8 is row 2, column 0 and tile 11 is row 2,
		// column 3.
		Assert.Equal(1 | 2 | 4, open.GetNeighborsBitsetOfTile(0));       // row 0, column 0
		Assert.Equal(1 | 2 | 32, open.GetNeighborsBitsetOfTile(1));      // row 0, column 1
		Assert.Equal(4 | 8, open.GetNeighborsBitsetOfTile(8));           // row 2, column 0
		Assert.Equal(8 | 16 | 32, open.GetNeighborsBitsetOfTile(11));    // row 2, column 3
		// Tile 5 is interior, so all six bits (63) are set.
		Assert.Equal(63, open.GetNeighborsBitsetOfTile(5));

		var field = new HexField(3, 4);
		// With borders counted as neighbours, every mask, edges included, starts at 63.
		Assert.All(field.TileNeighborsBitsetArray, mask => Assert.Equal(63, mask));
		field.SetTileVariant(5, 1);
		Assert.Equal(1, field.GetVariantOfTile(5));
		// Setting a variant clears the tile's own mask to 0.
		Assert.Equal(0, field.GetNeighborsBitsetOfTile(5));
		// Each neighbour loses the bit that points back at tile 5.
		Assert.Equal(new[] { 9, 6, 2, 1, 0, 4 }, Visited(walk => field.ForAllTileNeighbors(5, walk)));
		// For the visit order 9, 6, 2, 1, 0, 4 the bits lost are 8, 16, 32, 1, 2 and 4 in turn,
		// one per neighbour.
		Assert.Equal(63 - 8, field.GetNeighborsBitsetOfTile(9));
		Assert.Equal(63 - 16, field.GetNeighborsBitsetOfTile(6));
		Assert.Equal(63 - 32, field.GetNeighborsBitsetOfTile(2));
		Assert.Equal(63 - 1, field.GetNeighborsBitsetOfTile(1));
		Assert.Equal(63 - 2, field.GetNeighborsBitsetOfTile(0));
		Assert.Equal(63 - 4, field.GetNeighborsBitsetOfTile(4));
		// Tile 11 is not a neighbour of 5 and keeps its full mask.
		Assert.Equal(63, field.GetNeighborsBitsetOfTile(11));
	}

	[Fact]
	public void RangesAndDistancesAgreeWithNeighbours()
	{
		var field = new HexField(5, 5);
		// Range 1 must match neighbours plus the tile on all 25 tiles; both lists are sorted
		// because the walk orders may differ.
		for (int index = 0; index < 25; index++) {
			var range = Visited(walk => field.ForAllTilesInRangeOf(index, 1, walk)).OrderBy(i => i);
			Assert.Equal(Visited(walk => field.ForAllTileNeighborsAndTileItself(index, walk)).OrderBy(i => i), range);
		}
		var big = new HexField(7, 7);
		Assert.Equal(new[] { 24 }, Visited(walk => big.ForAllTilesInRangeOf(24, 0, walk)));
		// Tile 24 is the centre of 7x7 (3 * 7 + 3); range 2 holds 1 + 6 + 12 = 19 tiles.
		Assert.Equal(19, Visited(walk => big.ForAllTilesInRangeOf(24, 2, walk)).Length);
		Assert.Equal(4, HexField.GetHexDistanceBetweenTiles(0, 0, 0, 4));
		Assert.Equal(2, HexField.GetHexDistanceBetweenTiles(0, 0, 2, 0));
		Assert.Equal(4, HexField.GetHexDistanceBetweenTiles(0, 0, 3, 3));
		// The index form agrees with the coordinate form: tiles 24 and 0 match the coordinates (3,
		// 3) and (0, 0), distance 4.
		Assert.Equal(4, big.GetHexDistanceBetweenTiles(3 * 7 + 3, 0));
	}

	[Fact]
	public void ModelSelectorPicksTheShapeAndItsTurn()
	{
		TestSupport.Start(null);
		var selector = new GameObject("tiles").AddComponent<HexTileModelSelector>();
		// Each public model_ field gets an object named after it, so the "(Clone)" name of a
		// created model reveals which field was chosen.
		foreach (var field in typeof(HexTileModelSelector).GetFields().Where(f => f.Name.StartsWith("model_"))) {
			field.SetValue(selector, new GameObject(field.Name));
		}
		Action<byte, string, float> check = (mask, model, angle) => {
			var made = selector.CreateModelForNeighborsBitset6(mask);
			Assert.Equal(model + "(Clone)", made.name);
			Assert.True(Quaternion.AngleAxis(angle, Vector3.up) == made.transform.rotation, mask + " turned " + made.transform.rotation.eulerAngles);
		};
		check(0, "model_0", 0);
		check(63, "model_6", 0);
		check(0b000101, "model_2_120", 0);
		// 0b010100 is 0b000101 rotated left by 2; each one-bit step is 60 degrees, giving 120.
		check(0b010100, "model_2_120", 120);
		// 0b100001 is 0b000011 rotated left by 5, so 5 × 60 = 300 degrees.
		check(0b100001, "model_2_60", 300);
		check(0b001101, "model_3_60_180", 120);
		check(0b110110, "model_4_60_120_60", 60);
		// Every one of the 64 masks must yield a model.
		for (int mask = 0; mask < 64; mask++) {
			Assert.NotNull(selector.CreateModelForNeighborsBitset6((byte)mask));
		}
		Assert.False(TestSupport.Printed("Couldn't find model"));
	}

	[Fact]
	public void MathRules()
	{
		// Bit 5 wraps round into bit 0.
		Assert.Equal(0b000011, MathUtils.RotateBitset6Left(0b100001, 1));
		Assert.Equal(0b100001, MathUtils.RotateBitset6Left(0b000011, 5));
		// A shift of 7 acts as a shift of 1.
		Assert.Equal(0b000110, MathUtils.RotateBitset6Left(0b000011, 7));
		// Bits above the sixth are dropped: 0b1000001 keeps only 1.
		Assert.Equal(0b000001, MathUtils.RotateBitset6Left(0b1000001, 0));

		var weights = new[] { 1f, 3f };
		// Normalises in place so the values sum to 1: 1 and 3 over a total of 4.
		MathUtils.NormalizeProbabilities(weights);
		Assert.Equal(new[] { 0.25f, 0.75f }, weights);
		var zeros = new[] { 0f, 0f };
		// All zeros stay zeros instead of dividing by zero.
		MathUtils.NormalizeProbabilities(zeros);
		Assert.Equal(new[] { 0f, 0f }, zeros);

		// A fixed seed makes the sampled counts repeatable.
		UnityEngine.Random.InitState(7);
		Assert.Equal(-1, MathUtils.GetRandomIntFromDistribution(zeros));
		Assert.Equal(1, MathUtils.GetRandomIntFromDistribution(new[] { 0f, 1f, 0f }));
		var counts = new int[3];
		for (int i = 0; i < 3000; i++) {
			counts[MathUtils.GetRandomIntFromDistribution(new[] { 0.2f, 0.5f, 0.3f })]++;
		}
		// Expected counts are 600 and 1500 out of 3000, with margins of 100 and 150.
		Assert.InRange(counts[0], 500, 700);
		Assert.InRange(counts[1], 1350, 1650);

		// Only five values pass the even filter, so a subset of size 5 must be exactly them.
		Assert.Equal(new[] { 0, 2, 4, 6, 8 }, MathUtils.GetRandomSubsetFromNOfSize(10, 5, v => v % 2 == 0).OrderBy(v => v));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, MathUtils.GetRandomSubsetFromNOfSize(6, 6, null).OrderBy(v => v));

		var rect = new Rect(0, 0, 2, 2);
		Assert.True(MathUtils.AreRectsIntersecting(rect, new Rect(1, 1, 2, 2)));
		// Rectangles that only touch at an edge count as intersecting; the next two, with a gap,
		// do not.
		Assert.True(MathUtils.AreRectsIntersecting(rect, new Rect(2, 0, 1, 1)));
		Assert.False(MathUtils.AreRectsIntersecting(rect, new Rect(3, 0, 1, 1)));
		Assert.False(MathUtils.AreRectsIntersecting(rect, new Rect(1, 3, 1, 1)));
	}
}
