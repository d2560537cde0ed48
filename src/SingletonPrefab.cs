/*
 * Base for components on prefabs in a Resources folder, handed out as one shared instance per
 * concrete type. The first request for T loads the prefab, caches its component in prefabs keyed
 * by typeof(T) and initializes it. Later requests return the cached component and ignore
 * prefabName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingletonPrefab : CheckedMonoBehaviour
{
	static Dictionary<Type, SingletonPrefab> prefabs = new Dictionary<Type, SingletonPrefab> ();

	protected static T GetSingletonPrefabComponent<T> (string prefabName) where T : SingletonPrefab
	{
		SingletonPrefab prefab = null;
		if (!prefabs.TryGetValue (typeof(T), out prefab)) {
			// The loaded prefab asset itself is used; nothing is instantiated into the scene.
			GameObject prefabObject = Resources.Load (prefabName) as GameObject;
			if (null == prefabObject) {
				UnityEngine.Debug.LogError ("Prefab '" + prefabName + "' has not been found in Resources folder!");
			}
			prefab = prefabObject.GetComponent (typeof(T)) as SingletonPrefab;
			if (null == prefab) {
				UnityEngine.Debug.LogError ("No '" + typeof(T).Name + "' component is attached to prefab 'Rules'!");	
			}
			prefabs [typeof(T)] = prefab;
			prefab.InitCheckedMonoBehaviour ();
		}
		return prefab as T;
	}
}
