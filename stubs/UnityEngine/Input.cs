// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode: one pointer fed by the player (Engine.PointerDown...), seen as touch 0 and mouse button 0, and key presses.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		static Queue<KeyValuePair<TouchPhase, Vector2?>> pending = new Queue<KeyValuePair<TouchPhase, Vector2?>>();
		internal static HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static bool touching;
		static TouchPhase phase;
		// GUI coordinates (origin top left) of the pointer and of its press; its move this frame in screen coordinates.
		internal static Vector2 guiPos, pressGui;
		static Vector2 delta;
		internal static bool clickUsed;

		internal static void Push(TouchPhase phase, Vector2? guiPoint) {
			pending.Enqueue(new KeyValuePair<TouchPhase, Vector2?>(phase, guiPoint));
		}

		// Takes the next queued pointer event (one a frame); without one a held touch is Stationary and an ended one gone.
		internal static void BeginFrame() {
			keysDown.UnionWith(keysPending);
			keysPending.Clear();
			clickUsed = false;
			Vector2 prev = guiPos;
			if (touching && (phase == TouchPhase.Ended || phase == TouchPhase.Canceled))
				touching = false;
			else if (touching)
				phase = TouchPhase.Stationary;
			while (pending.Count > 0) {
				var e = pending.Dequeue();
				if (e.Key == TouchPhase.Began) {
					touching = true;
					phase = TouchPhase.Began;
					guiPos = prev = pressGui = e.Value.Value;
					break;
				}
				if (e.Key == TouchPhase.Moved)
					guiPos = e.Value.Value;
				if (!touching)
					continue; // a hover move or a release without a press
				phase = e.Key;
				break;
			}
			delta = new Vector2(guiPos.x - prev.x, prev.y - guiPos.y);
		}

		internal static void Clear() {
			pending.Clear();
			keysPending.Clear();
			keysDown.Clear();
			touching = false;
		}

		internal static bool IsReleaseFrame { get { return touching && phase == TouchPhase.Ended; } }

		public static int touchCount { get { return touching ? 1 : 0; } }

		public static Touch GetTouch(int index) {
			if (index >= touchCount)
				throw new System.ArgumentException("Index out of bounds.");
			return new Touch { fingerId = 0, phase = phase, position = new Vector2(guiPos.x, Screen.height - guiPos.y), deltaPosition = delta };
		}

		public static Vector3 mousePosition { get { return new Vector3(guiPos.x, Screen.height - guiPos.y, 0); } }

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && touching && phase == TouchPhase.Began;
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && touching && phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && touching && (phase == TouchPhase.Ended || phase == TouchPhase.Canceled);
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}
	}
}
