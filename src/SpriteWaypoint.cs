/*
 * Waypoint that also records a tk2dSprite's scale and its horizontal and vertical flips.
 * PopulateFrom and CopyTo mirror each other. When the transform has no tk2dSprite, they log an
 * error and handle only the transform fields.
 */
using UnityEngine;

[System.Serializable]
public class SpriteWaypoint : Waypoint
{
	public Vector3 spriteScale;
	public bool isVFlip;
	public bool isHFlip;

	/// <summary>
	/// The base constructor's call to PopulateFrom dispatches to this override, so the sprite
	/// fields are filled during construction.
	/// </summary>
	public SpriteWaypoint (Transform transform) : base (transform)
	{
	}

	public override void PopulateFrom (Transform transform)
	{
		position = transform.position;
		localScale = transform.localScale;
		localRotation = transform.localRotation;

		tk2dSprite sprite = transform.GetComponent<tk2dSprite> ();
		if (null == sprite) {
			UnityEngine.Debug.LogError ("SpriteWaypoint can be populated only from a game object with t2dSprite");
		} else {
			spriteScale = sprite.scale;
			isVFlip = sprite.FlipY;
			isHFlip = sprite.FlipX;
		}
	}

	public override void CopyTo (Transform transform)
	{
		transform.position = position;
		transform.localScale = localScale;
		transform.localRotation = localRotation;

		tk2dSprite sprite = transform.GetComponent<tk2dSprite> ();
		if (null == sprite) {
			UnityEngine.Debug.LogError ("SpriteWaypoint can copy only into a game object with t2dSprite");
		} else {
			sprite.scale = spriteScale;
			sprite.FlipY = isVFlip;
			sprite.FlipX = isHFlip;
		}
	}

	/// <summary>
	/// Compares only the transform fields, so sprite scale and flips do not affect equality;
	/// GetHashCode matches this.
	/// </summary>
	public override bool Equals (object obj)
	{
		Waypoint waypoint = obj as Waypoint;
		return (waypoint != null) && (position == waypoint.position) && (localScale == waypoint.localScale) &&
			(localRotation == waypoint.localRotation);
	}

	public override int GetHashCode ()
	{
		return position.GetHashCode () ^ localScale.GetHashCode () ^ localRotation.GetHashCode ();
	}
}
