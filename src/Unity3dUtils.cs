using UnityEngine;

public static class Unity3dUtils
{
	/// <summary>
	/// The world bounds enclosing the renderers of the object and all its children, enabled or not.
	/// Without any renderer, a zero box at the object's position.
	/// </summary>
	public static Bounds GetBoundsOfObjectWithItsChildren(GameObject obj)
	{
		Bounds bounds = new Bounds(obj.transform.position, Vector3.zero);
		bool hasRenderer = false;
		EncapsulateRenderers(obj.transform, ref bounds, ref hasRenderer);
		return bounds;
	}

	private static void EncapsulateRenderers(Transform transform, ref Bounds bounds, ref bool hasRenderer)
	{
		Renderer renderer = transform.GetComponent<Renderer>();
		if (renderer != null)
		{
			if (hasRenderer)
				bounds.Encapsulate(renderer.bounds);
			else
				bounds = renderer.bounds;
			hasRenderer = true;
		}
		foreach (Transform child in transform)
			EncapsulateRenderers(child, ref bounds, ref hasRenderer);
	}
}
