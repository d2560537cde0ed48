// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the asset holding a collection's sprite definitions.
using UnityEngine;

public class tk2dSpriteCollectionData : ScriptableObject
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public bool premultipliedAlpha;

	public int Count { get { return spriteDefinitions.Length; } }

	/// <summary>
	/// A collection of blank quads of width x height centred on the origin, one per name (sprite id
	/// = index), sharing one blank material; the art is a placeholder.
	/// </summary>
	public static tk2dSpriteCollectionData CreateBlank(string name, string[] spriteNames, float width, float height)
	{
		var collection = new tk2dSpriteCollectionData();
		collection.name = name;
		var material = new Material(Shader.Find("Unlit/Transparent"));
		material.name = name;
		float x = width / 2, y = height / 2;
		collection.spriteDefinitions = new tk2dSpriteDefinition[spriteNames.Length];
		for (int i = 0; i < spriteNames.Length; ++i) {
			collection.spriteDefinitions[i] = new tk2dSpriteDefinition {
				name = spriteNames[i],
				boundsData = new Vector3[] { Vector3.zero, new Vector3(width, height, 0) },
				positions = new Vector3[] { new Vector3(-x, -y, 0), new Vector3(x, -y, 0), new Vector3(-x, y, 0), new Vector3(x, y, 0) },
				uvs = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
				indices = new int[] { 0, 3, 1, 2, 3, 0 },
				material = material
			};
		}
		return collection;
	}
}
