// Stand-in for the Unity engine's Debug: log lines go to the engine printout (Engine.Print).
namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Engine.Print("LOG: " + message); }
		public static void LogError(object message) { Engine.Print("ERROR: " + message); }
	}
}
