/*
 * Recycles prefab instances so that spawning and freeing avoid repeated instantiation and
 * destruction. Each prefab gets its own Pool. Every object the pool creates is mapped back to that
 * Pool, so FreeInstance can return it without being given the prefab. GetObjectInstance pops a
 * disabled object when one is available and otherwise instantiates a new one, and FreeInstance
 * pushes it back and disables it. PreallocateObjectInstances fills the stack ahead of time, and
 * Drain destroys every tracked object and forgets all pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class GameObjectsPool
{
	private class Pool {
		public Stack<GameObject> available	= new Stack<GameObject>();
		public HashSet<GameObject> taken	= new HashSet<GameObject>();
		/// <summary>
		/// Objects made by PreallocateObjectInstances that have not yet been handed out; membership
		/// decides whether Start is replayed when the object is taken.
		/// </summary>
		public HashSet<GameObject> preallocated	= new HashSet<GameObject>(); // not taken yet
	}

	private static Hashtable pools = new Hashtable(); // [key: prefab, value: Pool]
	private static Hashtable hostPoolOfObject = new Hashtable(); // [key: object, value: Pool]

	public static GameObject GetObjectInstance(GameObject prefab, Vector3 position, Quaternion rotation) {

		Pool pool = pools[prefab] as Pool;
		if (null == pool)
			pools[prefab] = pool = new Pool();

		if (pool.available.Count > 0) {
			GameObject obj = pool.available.Pop();
			pool.taken.Add(obj);

			if (obj.activeSelf)
				Debug.LogError("Object on 'available' stack in GameObjectsPool is already active! Something must have corrupted it!");

			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.transform.localScale = prefab.transform.localScale;

			// A reused object replays Awake and Start by message after its transform is reset, so
			// its scripts reinitialise as a fresh one would. A preallocated object taken for the
			// first time has not started yet, so the engine starts it.
			obj.BroadcastMessage("Awake", null, SendMessageOptions.DontRequireReceiver);
			obj.SetActive(true);
			if (!pool.preallocated.Remove(obj))
				obj.BroadcastMessage("Start", null, SendMessageOptions.DontRequireReceiver);

			return obj;
		}

		// With nothing available, a new instance is made and registered in hostPoolOfObject, which
		// is what lets FreeInstance recycle it later.
		GameObject outObj = Object.Instantiate(prefab, position, rotation) as GameObject;
		pool.taken.Add(outObj);
		hostPoolOfObject[outObj] = pool;
		return outObj;
	}

	public static void FreeInstance(GameObject obj) {
		// Objects this pool never created have no host pool, so they are simply destroyed.
		if (!hostPoolOfObject.ContainsKey(obj)) {
			Object.Destroy(obj);
			return;
		}

		Pool hostPool = hostPoolOfObject[obj] as Pool;

		hostPool.taken.Remove(obj);
		hostPool.available.Push(obj);

		// Detaching before disabling means the idle object no longer depends on whatever hierarchy
		// held it while it was in use.
		obj.transform.parent = null;
		obj.SetActive(false);
	}

	public static IEnumerator FreeInstanceAfterDelay(GameObject obj, float delaySec) {
		yield return new WaitForSeconds(delaySec);
		FreeInstance(obj);
	}

	public static void PreallocateObjectInstances(GameObject prefab, int count, GameObject parent) {
		Pool pool = pools[prefab] as Pool;
		if (null == pool)
			pools[prefab] = pool = new Pool();

		for (int i = 0; i < count; i++) {
			GameObject obj = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			obj.SetActive(false);
			if (null != parent)
				obj.transform.parent = parent.transform;
			pool.available.Push(obj);
			pool.preallocated.Add(obj);
			hostPoolOfObject[obj] = pool;
		}
	}

	public static void Drain() {
		foreach (Pool pool in pools.Values) {
			foreach (GameObject item in pool.taken)
				Object.Destroy(item);
			foreach (GameObject item in pool.available)
				Object.Destroy(item);
		}
		pools.Clear();
		hostPoolOfObject.Clear();
	}
}
