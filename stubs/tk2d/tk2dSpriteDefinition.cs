// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection, here a plain quad.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public enum FlipMode { None, Tk2d }

	public string name;
	/// <summary>Local bounds: [0] center, [1] size.</summary>
	public Vector3[] boundsData;
	/// <summary>Corners: 0 bottom left, 1 bottom right, 2 top left, 3 top right.</summary>
	public Vector3[] positions;
	public Vector2[] uvs;
	public int[] indices;
	public Material material;
	public FlipMode flipped = FlipMode.None;
}
