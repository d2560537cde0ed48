// Stand-in for the Unity engine's Time: game time advancing a fixed 1/30 s a frame.
namespace UnityEngine {
	public static class Time {
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.DeltaTime; } }
		public static float fixedTime { get { return (float)Engine.time; } }
	}
}
