// Stand-in for the Unity engine's Resources: Load returns the asset the player registered under that path (Engine.RegisterResource).
using System.Collections.Generic;

namespace UnityEngine {
	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset : null;
		}
	}
}
