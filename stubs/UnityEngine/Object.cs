// Stand-in for the Unity engine's Object: name, null-like destroyed objects, Instantiate (serialized-field cloning), Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		/// Acts at the end of the frame (or delay seconds later).
		public static void Destroy(Object obj, float t = 0f) {
			if (obj)
				Engine.Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go == null)
				return;
			Transform root = go.transform;
			while (root.parentT != null)
				root = root.parentT;
			root.gameObject.keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		/// Live scene objects of that type (GameObjects or components of active objects), not assets.
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.activeInHierarchy) {
					if (type.IsInstanceOfType(go))
						found.Add(go);
					found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
				}
			return found.ToArray();
		}

		// Cloning

		static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if (ReferenceEquals(original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			var go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (ReferenceEquals(go, null)) {
				// Any other asset: a memberwise copy with its own containers and serializable data.
				var copy = (Object)memberwiseClone.Invoke(original, null);
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				CopySerialized(original, copy, original.GetType(), map, 0);
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			var clones = new List<GameObject>();
			GameObject root = CloneNode(go, null, map, pairs, clones);
			root.name = go.name + "(Clone)";
			root.transform.localPosition = placed ? position : go.transform.position;
			root.transform.localRotation = placed ? rotation : go.transform.rotation;
			foreach (var pair in pairs)
				CopySerialized(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			foreach (GameObject g in clones)
				Engine.Sync(g);
			return map[original];
		}

		static GameObject CloneNode(GameObject o, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> clones) {
			var g = new GameObject(o.name);
			g.m_Active = o.m_Active;
			map[o] = g;
			map[o.transform] = g.transform;
			clones.Add(g);
			Transform t = g.transform;
			t.localPosition = o.transform.localPosition;
			t.localRotation = o.transform.localRotation;
			t.localScale = o.transform.localScale;
			if (parent != null) {
				t.parentT = parent;
				parent.children.Add(t);
			}
			foreach (Component c in o.components)
				if (!(c is Transform)) {
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Attach(n);
					if (c is Behaviour)
						((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled;
					map[c] = n;
					pairs.Add(new KeyValuePair<Component, Component>(c, n));
				}
			foreach (Transform child in o.transform.children)
				CloneNode(child.gameObject, t, map, pairs, clones);
			return g;
		}

		/// Copies the fields the engine serializes along the class chain (the core classes' own state excepted).
		static void CopySerialized(object from, object to, Type type, Dictionary<Object, Object> map, int depth) {
			for (Type t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (IsSerialized(f, t) && SerializableType(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
		}

		static bool IsSerialized(FieldInfo f, Type t) {
			if (f.IsInitOnly || f.IsNotSerialized)
				return false;
			if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				return true;
			// The engine's own components keep their settings in public auto-properties.
			if (t.Assembly != typeof(Object).Assembly || !f.Name.EndsWith(">k__BackingField"))
				return false;
			PropertyInfo p = t.GetProperty(f.Name.Substring(1, f.Name.IndexOf('>') - 1), BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
			return p != null && p.SetMethod != null && p.SetMethod.IsPublic;
		}

		static bool SerializableType(Type t) {
			// Every struct passes this test; Unity serializes a struct from user code only when
			// the struct is marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			return PlainSerializable(t);
		}

		static bool PlainSerializable(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) &&
				(t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		/// Objects inside the cloned hierarchy are remapped, other objects stay; containers and plain data are copied.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			// A null reference to a plain serializable class stays null in the copy; Unity's
			// serializer fills such a field with a new instance.
			if (v == null)
				return null;
			var obj = v as Object;
			if (!ReferenceEquals(obj, null)) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			if (depth > 10)
				return t.IsValueType ? v : null;
			if (t.IsValueType) {
				if (t.Assembly == typeof(Object).Assembly)
					return v;
				object box = RuntimeHelpers.GetObjectValue(v);
				CopySerialized(v, box, t, map, depth + 1);
				return box;
			}
			var array = v as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (!PlainSerializable(t))
				return v;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopySerialized(v, n, t, map, depth + 1);
			return n;
		}
	}
}
