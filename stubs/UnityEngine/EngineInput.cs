// Stand-in for the Unity engine's host side of input, GUI and platform: the settings and the pointer/key feed that the player and tests drive.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static partial class Engine {
		static string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");

		/// The OnGUI calls of the last frame.
		public static List<GUIRecord> LastGUI = new List<GUIRecord>();
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static float DisplayDensity = 1;
		internal static int displayWidth = 1920, displayHeight = 1080;

		/// Folder of persistentDataPath, temporaryCachePath and the PlayerPrefs file; setting it reloads PlayerPrefs.
		public static string DataFolder {
			get { return dataFolder; }
			set { dataFolder = Path.GetFullPath(value); PlayerPrefs.Reload(); }
		}

		public static void SetDisplay(int width, int height) {
			displayWidth = width;
			displayHeight = height;
		}

		public static void RegisterResource(string path, Object asset) {
			Resources.assets[path] = asset;
		}

		// The pointer (GUI coordinates, origin top left) as seen by the next frame; each call is one frame's event.
		public static void PointerDown(Vector2 guiPoint) { Input.Push(TouchPhase.Began, guiPoint); }
		public static void PointerMove(Vector2 guiPoint) { Input.Push(TouchPhase.Moved, guiPoint); }
		public static void PointerUp() { Input.Push(TouchPhase.Ended, null); }
		public static void PointerCancel() { Input.Push(TouchPhase.Canceled, null); }

		public static void KeyPress(KeyCode key) { Input.keysPending.Add(key); }

		internal static void InputBeginFrame() { Input.BeginFrame(); }
		internal static void GUIBeginFrame() { LastGUI = new List<GUIRecord>(); }
		internal static void InputEndFrame() { Input.keysDown.Clear(); }
		/// For Reset: forgets the pointer, pending input and the recorded GUI.
		internal static void InputReset() { Input.Clear(); LastGUI = new List<GUIRecord>(); }
	}
}
