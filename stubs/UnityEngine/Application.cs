// Stand-in for the Unity engine's Application (platform part; scene loading is in ApplicationScenes.cs): platform, storage paths, URLs, quitting, screenshots.
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13
	}

	public static partial class Application {
		// A blank 1x1 PNG: nothing is drawn, so a screenshot is a placeholder image.
		static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

		public static RuntimePlatform platform { get { return Engine.Platform; } }

		public static string bundleIdentifier { get { return "com.example.memorygame"; } }

		public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(Engine.DataFolder, "persistent")).FullName; } }

		public static string temporaryCachePath { get { return Directory.CreateDirectory(Path.Combine(Engine.DataFolder, "cache")).FullName; } }

		public static void OpenURL(string url) {
			Engine.Print("Open URL: " + url);
		}

		public static void Quit() {
			Engine.Print("Quit");
			Engine.QuitRequested = true;
		}

		/// Writes a placeholder image; a relative path is taken from the current directory.
		public static void CaptureScreenshot(string filename, int superSize = 0) {
			File.WriteAllBytes(Path.GetFullPath(filename), blankPng);
		}
	}
}
