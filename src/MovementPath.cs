/*
 * Component holding a serialized list of Waypoint snapshots of its own transform; snapshots are
 * recorded on demand and applied back by index. Every public method first calls Init, so the list
 * is created if deserialization left it null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovementPath : MonoBehaviour
{
	[SerializeField]
	protected List<Waypoint> waypoints;

	protected void Init ()
	{
		if (waypoints == null) {
			waypoints = new List<Waypoint> ();
		}
	}

	public virtual void AddWaypointFromCurrentTransform ()
	{
		Init ();
		waypoints.Add (new Waypoint (this.transform));
	}

	public Waypoint GetRandomWaypoint ()
	{
		Init ();
		// The upper bound is exclusive; an empty list makes the indexer throw.
		int index = Random.Range (0, waypoints.Count);
		return waypoints [index];
	}

	public int GetNumWaypoints ()
	{
		Init ();
		return waypoints.Count;
	}

	public void TeleportToWaypoint (int waypointIndex)
	{
		Init ();
		waypoints [waypointIndex].CopyTo (this.transform);
	}

	public void DeleteWaypoint (int waypointIndex)
	{
		Init ();
		waypoints.RemoveAt (waypointIndex);
	}
}
