// Stand-in for the Unity engine's player loop (core part of the host contract): scenes, the frame, the lifecycle messages, destruction and the printout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static partial class Engine {
		/// <summary>
		/// Every Frame adds this fixed step to game time, whereas in Unity the time between frames
		/// follows the real frame rate.
		/// </summary>
		public const float DeltaTime = 1f / 30f;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		/// Live scene objects in creation order (prefab assets are not listed).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool buildingScene;
		internal static double time;
		internal static int frameCount;

		public static bool BuildingPrefabs { get; set; }
		public static bool QuitRequested { get; set; }
		public static List<string> Transcript = new List<string>();

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }

		public static void Print(string line) {
			Console.Out.WriteLine(line);
			Transcript.Add(line);
		}

		internal static void PrintException(Exception e) {
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			StackFrame top = new StackTrace(e, true).GetFrames().FirstOrDefault();
			MethodBase m = top == null ? null : top.GetMethod();
			string where = m == null ? "" : " (at " + (m.DeclaringType == null ? "" : m.DeclaringType.Name + ".") + m.Name +
				(top.GetFileLineNumber() > 0 ? ":" + top.GetFileLineNumber() : "") + ")";
			Print("ERROR: " + e.GetType().Name + ": " + e.Message + where);
		}

		/// Destroys the scene (objects kept by DontDestroyOnLoad stay), builds the named one, then wakes its objects.
		public static void LoadScene(string name) {
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build)) {
				Print("ERROR: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep)
					DestroyNow(go);
			int first = objects.Count;
			buildingScene = true;
			try {
				build();
			} catch (Exception e) {
				PrintException(e);
			} finally {
				buildingScene = false;
			}
			Application.loadedLevelName = name;
			Print("Scene loaded: " + name);
			foreach (GameObject go in objects.Skip(first).ToArray())
				Sync(go);
		}

		public static void Frame() {
			InputBeginFrame();
			foreach (AsyncOperation op in pendingLoads.ToArray())
				if (time - op.start >= 1 - 1e-5) {
					pendingLoads.Remove(op);
					LoadScene(op.scene);
					op.isDone = true;
				}
			// Start: objects made by a Start get theirs in the same pass.
			for (int i = 0; i < objects.Count; i++)
				foreach (MonoBehaviour b in Behaviours(objects[i]))
					if (b.enableCalled && !b.started && !b.destroyed) {
						b.started = true;
						Call(b, "Start");
					}
			// No FixedUpdate or physics step runs in this frame, unlike Unity's player loop, which
			// has them.
			Broadcast("Update");
			StepCoroutines();
			Broadcast("LateUpdate");
			GUIBeginFrame();
			// Each started behaviour gets OnGUI once a frame here, whereas Unity calls OnGUI once
			// for each GUI event, often several times a frame.
			var gui = objects.ToArray().SelectMany(Behaviours).Where(b => b.started && Message(b.GetType(), "OnGUI") != null).OrderBy(b => b.guiDepth).ToList();
			foreach (MonoBehaviour b in gui)
				if (b.enableCalled && !b.destroyed) {
					GUI.depth = b.guiDepth;
					Call(b, "OnGUI");
					b.guiDepth = GUI.depth;
				}
			ProcessDestroyQueue();
			InputEndFrame();
			time += DeltaTime;
			frameCount++;
		}

		public static void RunFor(float seconds) {
			double end = time + seconds;
			while (time + 1e-5 < end && !QuitRequested)
				Frame();
		}

		/// For tests: every scene object (kept ones too) goes at once; registered scenes and assets stay.
		public static void Reset() {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null)
					DestroyNow(go);
			coroutines.Clear();
			destroyQueue.Clear();
			pendingLoads.Clear();
			QuitRequested = false;
			Transcript.Clear();
			InputReset();
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) {
			return go.components.OfType<MonoBehaviour>().ToArray();
		}

		static void Broadcast(string message) {
			foreach (GameObject go in objects.ToArray())
				foreach (MonoBehaviour b in Behaviours(go))
					if (b.enableCalled && b.started && !b.destroyed)
						Call(b, message);
		}

		/// The parameterless instance method of that name, private or not, the most derived declaration winning.
		internal static MethodInfo Message(Type type, string name) {
			MethodInfo m;
			if (!messages.TryGetValue((type, name), out m)) {
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[(type, name)] = m;
			}
			return m;
		}

		internal static void Call(MonoBehaviour b, string name) {
			MethodInfo m = Message(b.GetType(), name);
			if (m == null)
				return;
			try {
				IEnumerator routine = m.Invoke(b, null) as IEnumerator;
				if (routine != null)
					b.StartCoroutine(routine);
			} catch (Exception e) {
				PrintException(e);
			}
		}

		/// Brings a scene object's behaviours in line with its state: Awake when first active, OnEnable/OnDisable on changes.
		internal static void Sync(GameObject go) {
			if (go.isAsset || buildingScene || go.destroyed)
				return;
			foreach (MonoBehaviour b in Behaviours(go))
				Sync(b);
		}

		internal static void Sync(MonoBehaviour b) {
			if (b.destroyed || b.gameObject.isAsset || buildingScene)
				return;
			bool active = b.gameObject.activeInHierarchy;
			if (!active)
				StopCoroutines(b);
			if (active && !b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
				if (b.destroyed)
					return;
				active = b.gameObject.activeInHierarchy;
			}
			bool live = active && b.awoken && b.enabled;
			if (live != b.enableCalled) {
				b.enableCalled = live;
				Call(b, live ? "OnEnable" : "OnDisable");
			}
		}

		internal static void SyncTree(GameObject go) {
			Sync(go);
			foreach (Transform child in go.transform.children.ToArray())
				SyncTree(child.gameObject);
		}

		internal static void Destroy(Object obj, float delay) {
			if (obj is GameObject && ((GameObject)obj).isAsset || obj is Component && ((Component)obj).gameObject.isAsset) {
				Print("ERROR: Destroying assets is not permitted to avoid data loss.");
				return;
			}
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + delay));
		}

		static void ProcessDestroyQueue() {
			for (bool any = true; any; ) {
				any = false;
				foreach (var entry in destroyQueue.ToArray())
					if (entry.Value <= time + 1e-5) {
						destroyQueue.Remove(entry);
						DestroyNow(entry.Key);
						any = true;
					}
			}
		}

		static void Subtree(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform child in go.transform.children)
				Subtree(child.gameObject, into);
		}

		/// Destroys at once: a GameObject with its children (OnDisable, then OnDestroy), a component, or any other object.
		internal static void DestroyNow(Object obj) {
			if (obj.destroyed)
				return;
			var go = obj as GameObject;
			var c = obj as Component;
			if (c is Transform) {
				Print("ERROR: Destroying the transform component is not allowed.");
				return;
			}
			List<GameObject> all = new List<GameObject>();
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			if (go != null) {
				Subtree(go, all);
				behaviours.AddRange(all.SelectMany(Behaviours));
			} else if (c is MonoBehaviour)
				behaviours.Add((MonoBehaviour)c);
			foreach (MonoBehaviour b in behaviours)
				if (b.enableCalled) {
					b.enableCalled = false;
					Call(b, "OnDisable");
				}
			foreach (MonoBehaviour b in behaviours) {
				StopCoroutines(b);
				if (b.awoken && !b.destroyed)
					Call(b, "OnDestroy");
			}
			if (c != null)
				c.gameObject.components.Remove(c);
			if (go != null && go.transform.parentT != null)
				go.transform.parentT.children.Remove(go.transform);
			foreach (GameObject g in all) {
				objects.Remove(g);
				foreach (Component comp in g.components)
					comp.destroyed = true;
				g.destroyed = true;
			}
			obj.destroyed = true;
		}
	}
}
