// Stand-in for the Unity engine's coroutines: YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation and the runner stepped once a frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Coroutine parent;
		// What the last step waits for: another routine or an object with isDone, a game time, or a frame.
		internal object waitFor;
		internal double resumeTime;
		internal int resumeFrame;
	}

	/// A scene load: progress climbs to 0.9 during one second of game time, then the scene loads (isDone, progress 1).
	public class AsyncOperation : YieldInstruction {
		internal string scene;
		internal double start;

		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : (float)Math.Min(0.9, (Engine.time - start) * 0.9); } }
	}

	public static partial class Engine {
		static readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner))
					c.done = true;
		}

		static void Step(Coroutine c) {
			c.waitFor = null;
			c.resumeTime = -1;
			c.resumeFrame = frameCount + 1;
			object current;
			try {
				if (!c.routine.MoveNext()) {
					Finish(c);
					return;
				}
				current = c.routine.Current;
			} catch (Exception e) {
				PrintException(e);
				Finish(c);
				return;
			}
			if (current is IEnumerator)
				current = StartCoroutine(c.owner, (IEnumerator)current);
			var nested = current as Coroutine;
			if (current is WaitForSeconds)
				c.resumeTime = time + ((WaitForSeconds)current).seconds;
			else if (nested != null && !nested.done) {
				nested.parent = c;
				c.waitFor = nested;
			} else if (current != null && IsDoneProperty(current) != null)
				c.waitFor = current;
		}

		static PropertyInfo IsDoneProperty(object o) {
			PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
			return p != null && p.PropertyType == typeof(bool) ? p : null;
		}

		/// A routine waiting for the finished one goes on at once.
		static void Finish(Coroutine c) {
			c.done = true;
			if (c.parent != null && !c.parent.done && c.parent.waitFor == c && Alive(c.parent))
				Step(c.parent);
		}

		static bool Alive(Coroutine c) {
			return !c.owner.destroyed && c.owner.gameObject.activeInHierarchy;
		}

		static void StepCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done)
					continue;
				if (!Alive(c)) {
					c.done = true;
					continue;
				}
				var nested = c.waitFor as Coroutine;
				bool ready = nested != null ? nested.done
					: c.waitFor != null ? (bool)IsDoneProperty(c.waitFor).GetValue(c.waitFor)
					: c.resumeTime >= 0 ? time + 1e-5 >= c.resumeTime
					: frameCount >= c.resumeFrame;
				if (ready)
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
