/*
 * Moves this object's transform with touch drags reported by the required TouchScreen component
 * and clamps the position to a box. OnEnable subscribes five handlers and OnDisable removes the
 * same five, so events reach the component only while it is enabled. Subclasses turn a drag vector
 * into a world move through GetCameraMoveFromDrag and may override the touch hooks, which do
 * nothing here.
 */
using UnityEngine;


[RequireComponent(typeof(TouchScreen))]
public abstract class DraggableCamera : CheckedMonoBehaviour
{
    /// <summary>
    /// All six limits default to 0, so until a subclass sets them ApplyCameraLimits pins the
    /// position at the origin.
    /// </summary>
    protected float xMin;
    protected float xMax;
    protected float yMin;
    protected float yMax;
    protected float zMin;
    protected float zMax;

    public float cameraDragSpeed = 0.05f;

    [System.NonSerialized] private TouchScreen touchScreen;
    /// <summary>
    /// When false, OnDrag ignores drags entirely, and no clamping happens either.
    /// </summary>
    protected bool isDragEnabled = true;

    protected abstract Vector3 GetCameraMoveFromDrag(Vector3 drag);

    public void OnEnable()
    {
        touchScreen.OnDragEvent += OnDrag;
        touchScreen.OnTouchDownEvent += OnTouchDown;
        touchScreen.OnTouchUpEvent += OnTouchUp;
        touchScreen.OnCanceledTapEvent += OnCanceledTap;
        touchScreen.OnTapEvent += OnTap;
    }

    public void OnDisable()
    {
        touchScreen.OnDragEvent -= OnDrag;
        touchScreen.OnTouchDownEvent -= OnTouchDown;
        touchScreen.OnTouchUpEvent -= OnTouchUp;
        touchScreen.OnCanceledTapEvent -= OnCanceledTap;
        touchScreen.OnTapEvent -= OnTap;
    }

    protected virtual void OnDrag(Vector3 vDistance, Vector3 newPos)
    {
        if (!isDragEnabled)
        {
            return;
        }
        Vector3 vMove = GetCameraMoveFromDrag(vDistance);
        transform.Translate(vMove, Space.World);
        
        // Clamping after every move keeps a large drag from carrying the camera past the box.
        ApplyCameraLimits();
    }

    protected void ApplyCameraLimits()
    {
        Vector3 pos = transform.position;
        // Min then Max per axis; for example, with xMin 0 and xMax 10, x 12 becomes 10 and x -3
        // becomes 0, while xMin greater than xMax always yields xMin.
        Vector3 posClamped = new Vector3(Mathf.Max(xMin, Mathf.Min(xMax, pos.x)),
                                       Mathf.Max(yMin, Mathf.Min(yMax, pos.y)),
                                       Mathf.Max(zMin, Mathf.Min(zMax, pos.z)));

        transform.position = posClamped;
    }

    protected virtual void OnTouchDown(Vector3 touchPos)
    {
    }

    protected virtual void OnTouchUp(Vector3 pos)
    {
    }

    protected virtual void OnCanceledTap()
    {
    }

    protected virtual void OnTap(Vector3 pos)
    {
    }
}
