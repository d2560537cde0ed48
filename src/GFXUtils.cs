/*
 * Static helpers that turn a tk2dSprite's local bounds into a world-space XY rectangle and test a
 * point or a second sprite against it; Z is ignored in the result.
 */
using UnityEngine;

public static class GFXUtils
{
    public static bool IsPosInsideSpriteBounds(Vector3 pos, tk2dSprite sprite)
    {
        Rect spriteBounds = GetSpriteBounds(sprite);
        // Edges are inclusive, so a point on the border counts as inside.
        return pos.x >= spriteBounds.xMin &&
               pos.x <= spriteBounds.xMax &&
               pos.y >= spriteBounds.yMin &&
               pos.y <= spriteBounds.yMax;
    }

    public static Rect GetSpriteBounds(tk2dSprite sprite)
    {
        Bounds pSpriteBounds = sprite.GetBounds();
        Matrix4x4 pMatrix = sprite.GetComponent<Renderer>().localToWorldMatrix;
        Vector3 vMin = pMatrix.MultiplyPoint(pSpriteBounds.min);
        Vector3 vMax = pMatrix.MultiplyPoint(pSpriteBounds.max);
        // Only two corners are transformed; per-axis min and max restore their order after a flip,
        // e.g. local x -1..1 with scale x -1 gives vMin.x 1 and vMax.x -1, back to -1..1.
        Vector3 vTransformMin = new Vector3(Mathf.Min(vMin.x, vMax.x), Mathf.Min(vMin.y, vMax.y), Mathf.Min(vMin.z, vMax.z));
        Vector3 vTransformMax = new Vector3(Mathf.Max(vMin.x, vMax.x), Mathf.Max(vMin.y, vMax.y), Mathf.Max(vMin.z, vMax.z));

        return new Rect(vTransformMin.x, vTransformMin.y, vTransformMax.x - vTransformMin.x, vTransformMax.y - vTransformMin.y);
    }

    public static bool AreSpriteBoundingRectsIntersecting(tk2dSprite sprite1, tk2dSprite sprite2)
    {
        return MathUtils.AreRectsIntersecting(GetSpriteBounds(sprite1), GetSpriteBounds(sprite2));
    }

}
