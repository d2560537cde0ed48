// Stand-in for the Unity engine's Screen, Resolution and SleepTimeout: a window of a set size on a display set by Engine.SetDisplay.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Resolution {
		public int width, height, refreshRate;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen {
		static readonly int[,] usualSizes = { {640, 480}, {800, 600}, {1024, 768}, {1280, 720}, {1280, 800}, {1280, 1024}, {1366, 768},
			{1440, 900}, {1600, 900}, {1680, 1050}, {1920, 1080}, {1920, 1200}, {2560, 1440}, {2560, 1600}, {3840, 2160} };

		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static bool fullScreen;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static Resolution currentResolution {
			get { return new Resolution { width = Engine.displayWidth, height = Engine.displayHeight, refreshRate = 60 }; }
		}

		/// The usual sizes that fit the display, and the display's own, smallest first.
		public static Resolution[] resolutions {
			get {
				var list = new List<Resolution>();
				for (int i = 0; i < usualSizes.GetLength(0); ++i)
					if (usualSizes[i, 0] <= Engine.displayWidth && usualSizes[i, 1] <= Engine.displayHeight)
						list.Add(new Resolution { width = usualSizes[i, 0], height = usualSizes[i, 1], refreshRate = 60 });
				if (!list.Contains(currentResolution))
					list.Add(currentResolution);
				list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
				return list.ToArray();
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
