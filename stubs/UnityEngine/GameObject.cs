// Stand-in for the Unity engine's GameObject: components, activation, messages by name; scene object or prefab asset (Engine.BuildingPrefabs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keep, m_Active = true;

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			// While Engine.BuildingPrefabs is set, a new object becomes an asset and stays out of
			// Engine.objects; in Unity the constructor always puts the object in the scene.
			isAsset = Engine.BuildingPrefabs;
			transform = new Transform();
			Attach(transform);
			if (!isAsset)
				Engine.objects.Add(this);
			foreach (Type type in components)
				AddComponent(type);
		}

		internal void Attach(Component c) {
			c.m_GameObject = this;
			components.Add(c);
		}

		public void SetActive(bool value) {
			if (m_Active == value)
				return;
			m_Active = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// Adds the [RequireComponent] types first when absent; a scene object's new behaviour gets Awake/OnEnable at once.
		public Component AddComponent(Type type) {
			// Only the first type of each [RequireComponent] is read here; Unity also adds the
			// second and third types an attribute names.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour)
				Engine.Sync((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		/// This object first, then its children depth first; inactive objects are skipped.
		public Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy)
				return null;
			Component found = GetComponent(type);
			foreach (Transform child in transform.children)
				if (found == null)
					found = child.gameObject.GetComponentInChildren(type);
			return found;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			Send(methodName, value, options, false);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			Send(methodName, value, options, true);
		}

		/// Calls the method (no parameter or one) on every MonoBehaviour; as in the engine, inactive objects get no message.
		void Send(string methodName, object value, SendMessageOptions options, bool broadcast) {
			if (Receive(methodName, value, broadcast) == 0 && options == SendMessageOptions.RequireReceiver)
				Engine.Print("ERROR: " + (broadcast ? "BroadcastMessage " : "SendMessage ") + methodName + " has no receiver!");
		}

		int Receive(string methodName, object value, bool broadcast) {
			int received = 0;
			if (activeInHierarchy)
				foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
					MethodInfo m = null;
					for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
						m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
							.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
					if (m == null)
						continue;
					received++;
					try {
						m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
					} catch (Exception e) {
						Engine.PrintException(e);
					}
				}
			if (broadcast)
				foreach (Transform child in transform.children.ToArray())
					received += child.gameObject.Receive(methodName, value, true);
			return received;
		}
	}
}
