/*
 * MovementPath whose recorded waypoints also capture tk2dSprite scale and flips.
 */
using UnityEngine;

public class SpriteMovementPath : MovementPath
{
	public override void AddWaypointFromCurrentTransform ()
	{
		Init ();
		waypoints.Add (new SpriteWaypoint (transform));
	}
}
