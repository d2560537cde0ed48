/*
 * Moves the camera opposite to the drag in X and Y, scaled by cameraDragSpeed, leaving Z
 * unchanged.
 */
using UnityEngine;

public abstract class DraggableXYCamera : DraggableCamera
{
	protected override Vector3 GetCameraMoveFromDrag(Vector3 drag)
	{
		return new Vector3(drag.x * -cameraDragSpeed, drag.y * -cameraDragSpeed, 0);
	}
}
