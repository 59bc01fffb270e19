// Stand-in for the Unity engine: Time (game time from the host's steps).
namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float) Host.time; } }
		public static float fixedTime { get { return (float) Host.time; } }
		public static float timeSinceLevelLoad { get { return (float) (Host.time - Host.levelLoadTime); } }
		public static float realtimeSinceStartup { get { return Host.RealTime; } }
	}
}
