/*
 * Small numeric helpers: probability normalization and sampling, random byte arrays and subsets,
 * six-bit rotation, flat distance, and a rectangle overlap test.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MathUtils
{
	public const float SQRT_3					= 1.7320508f;
	public const float INV_SQRT_3				= 0.57735026f;
	public const float TRIANGLE_HEIGHT_TO_SIDE	= 0.8660254f; // = ( sqrt(3) / 2 )

	public static void NormalizeProbabilities(float[] probabilities) {

		float sum = 0.0f;
		foreach (float value in probabilities)
			sum += value;

		// An all-zero array is left unchanged to avoid dividing by zero. For example, [1, 3]
		// becomes [0.25, 0.75].
		if (sum == 0.0f)
			return;
		if (sum == 1.0f)
			return;

		for (int i = 0; i < probabilities.Length; i++)
			probabilities[i] /= sum;
	}

	/// <summary>
	/// Subtracts each density from the draw until the draw falls below one. With [0.2, 0.8] and a
	/// draw of 0.5, index 0 is passed and 0.3 &lt; 0.8 picks index 1. Returns -1 when the densities
	/// sum to no more than the draw.
	/// </summary>
	public static int GetRandomIntFromDistribution(float[] density) {

		float randomRealNumber = Random.Range (0.0f, 1.0f);

		int i = 0;
		for (; i < density.Length; i++) {
			if (randomRealNumber < density[i])
				break;
			randomRealNumber -= density[i];
		}

		if (i == density.Length)
			return -1;
		else
			return i;
	}

	public static byte[] GetRandomByteArray(int size, byte maxValue) {

		byte[] result = new byte[size];

		for (int i = 0; i < result.Length; i++)
			result[i] = (byte)Random.Range(0, maxValue);

		return result;
	}

	// 6 bits with indices from 0 (rightmost bit) to 5 (leftmost bit)
	public static byte RotateBitset6Left(byte bitset6, int shift) {

		if (shift < 0)
			Debug.LogError("shift must be >= 0! current value: " + shift);

		shift %= 6;

		int rightmostBitsCount = shift;
		int leftmostBitsCount = 6 - shift;

		// Example: for 0b100001 with shift 1, the low five bits give 0b00001 and the top bit gives
		// 1, so the result is 1 | 0b10 = 0b000011.
		int rightmostBits = bitset6 & ((1 << leftmostBitsCount) - 1);
		int leftmostBits = (bitset6 & (((1 << rightmostBitsCount) - 1) << leftmostBitsCount)) >> leftmostBitsCount;

		byte rotatedBitset6 = (byte)(leftmostBits | (rightmostBits << shift));

		return rotatedBitset6;
	}

	public static float DistanceSqIgnoreY(Vector3 point1, Vector3 point2)
	{
		Vector3 diff = point1 - point2;
		diff.y = 0;
		return diff.sqrMagnitude;
	}

	public delegate bool IsValueAllowed(int val);
	public static int[] GetRandomSubsetFromNOfSize(int n, int subsetSize, IsValueAllowed isValueAllowed)
	{
		if (subsetSize > n)
			Debug.LogError("subsetSize: " + subsetSize + " cannot be greater than n: " + n);
		
		int[] result = new int[subsetSize];
		// Filling with -1 keeps unfilled slots from matching a draw. Each draw repeats until it is
		// new among the first i entries and is allowed, so at least subsetSize allowed values must
		// exist in 0 to n - 1.
		PopulateArray<int>(result, -1);

		for (int i = 0; i < subsetSize; i++) {
			int randomVal = -1;
			do {
				do {
					randomVal = Random.Range(0, n);
				} while (ArrayContainsValueInRange<int>(result, randomVal, 0, i));
			} while (isValueAllowed != null && !isValueAllowed(randomVal));

			result[i] = randomVal;
		}
		return result;
	}
	public static void PopulateArray<T>(T[] array, T someValue) {
		for (int length = array.Length, i = 0; i < length; i++)
			array[i] = someValue;
	}
	public static bool ArrayContainsValueInRange<T>(T[] array, T someValue, int beginIndex, int endIndex)
	{
		for (int i = beginIndex; i < endIndex; i++)
			if (EqualityComparer<T>.Default.Equals(array[i], someValue))
				return true;
		return false;
	}

	public static bool AreRectsIntersecting(Rect r1, Rect r2) {

		float xOverlap = Mathf.Max(r1.xMin, r2.xMin) - Mathf.Min(r1.xMax, r2.xMax);
		float yOverlap = Mathf.Max(r1.yMin, r2.yMin) - Mathf.Min(r1.yMax, r2.yMax);
		// Each difference is the negated overlap, so a value of zero or less means the ranges
		// meet; rects that only share an edge count as intersecting.
		return (xOverlap <= 0 && yOverlap <= 0);
	}
}
