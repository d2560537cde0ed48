// Stand-in for the Unity engine's Application (scene part): LoadLevelAsync and loadedLevelName; the frame finishes the load (Engine.Frame).
namespace UnityEngine {
	public static partial class Application {
		public static string loadedLevelName { get; internal set; } = "";

		/// Null with an error for a scene nobody registered, as the engine does.
		public static AsyncOperation LoadLevelAsync(string levelName) {
			if (!Engine.HasScene(levelName)) {
				Engine.Print("ERROR: Scene '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation { scene = levelName, start = Engine.time };
			Engine.pendingLoads.Add(op);
			return op;
		}
	}
}
