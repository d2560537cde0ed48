// Stand-in for the Unity engine's Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;

		/// A behaviour of an active scene object gets OnEnable/OnDisable when this changes.
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour)
					Engine.Sync((MonoBehaviour)this);
			}
		}
	}

	/// Scripts: the engine calls their messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) by name.
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, enableCalled;
		internal int guiDepth;

		/// Runs the first step at once; returns null (with an error) on an inactive object, as the engine does.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (gameObject.isAsset || !gameObject.activeInHierarchy) {
				Engine.Print("ERROR: Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) {
			var method = Engine.Message(GetType(), methodName);
			if (method == null) {
				Engine.Print("ERROR: Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class ScriptableObject : Object {}
}
