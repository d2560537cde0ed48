using System;

using UnityEngine;

/// <summary>
/// Turns touch 0 into down, drag, up, tap and cancel events in screen positions (origin bottom
/// left). A touch that moves past a few pixels is a drag and ends without a tap.
/// </summary>
public class TouchScreen : MonoBehaviour
{
	public event Action<Vector3> OnTouchDownEvent;
	public event Action<Vector3> OnTouchUpEvent;
	public event Action<Vector3> OnTapEvent;
	/// <summary>
	/// The step since the last position, then the new position.
	/// </summary>
	public event Action<Vector3, Vector3> OnDragEvent;
	public event Action OnCanceledTapEvent;

	/// <summary>
	/// Stays true after the release until the next touch begins, so the GUI of the release frame
	/// can tell a drag from a tap.
	/// </summary>
	public bool bIsDragging = false;

	private const float DRAG_TOLERANCE = 5.0f;
	private Vector3 touchDownPos;
	private Vector3 lastPos;

	private void Update()
	{
		if (Input.touchCount <= 0)
			return;

		Touch touch = Input.GetTouch(0);
		Vector3 pos = touch.position;
		switch (touch.phase)
		{
		case TouchPhase.Began:
			bIsDragging = false;
			touchDownPos = lastPos = pos;
			if (OnTouchDownEvent != null)
				OnTouchDownEvent(pos);
			break;
		case TouchPhase.Moved:
			if (!bIsDragging && (pos - touchDownPos).magnitude > DRAG_TOLERANCE)
				bIsDragging = true;
			if (bIsDragging && pos != lastPos)
			{
				if (OnDragEvent != null)
					OnDragEvent(pos - lastPos, pos);
				lastPos = pos;
			}
			break;
		case TouchPhase.Ended:
			if (OnTouchUpEvent != null)
				OnTouchUpEvent(pos);
			if (!bIsDragging && OnTapEvent != null)
				OnTapEvent(pos);
			break;
		case TouchPhase.Canceled:
			if (OnCanceledTapEvent != null)
				OnCanceledTapEvent();
			break;
		}
	}
}
