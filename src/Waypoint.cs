/*
 * Serializable snapshot of a transform: world position plus local scale and local rotation.
 * PopulateFrom records it and CopyTo writes it back; subclasses override both to store more state.
 * Equality and hashing use those three values.
 */
using UnityEngine;

[System.Serializable]
public class Waypoint : ScriptableObject
{
	public Vector3 position;
	public Vector3 localScale;
	public Quaternion localRotation;

	public Waypoint (Transform transform)
	{
		PopulateFrom (transform);
	}

	public virtual void PopulateFrom (Transform transform)
	{
		position = transform.position;
		localScale = transform.localScale;
		localRotation = transform.localRotation;
	}

	public virtual void CopyTo (Transform transform)
	{
		transform.position = position;
		transform.localScale = localScale;
		transform.localRotation = localRotation;
	}

	public override bool Equals (object obj)
	{
		Waypoint waypoint = obj as Waypoint;
		return (waypoint != null) && (position == waypoint.position) && (localScale == waypoint.localScale) &&
			(localRotation == waypoint.localRotation);
	}

	public override int GetHashCode ()
	{
		// XOR of the three hashes, consistent with Equals.
		return position.GetHashCode () ^ localScale.GetHashCode () ^ localRotation.GetHashCode ();
	}
}
