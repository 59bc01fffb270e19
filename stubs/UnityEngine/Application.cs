// Stand-in for the Unity engine: Application (level loading at the end of the step, quit, URLs).
namespace UnityEngine {
	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }

		public static void LoadLevel(int index) { Host.pendingLevel = index; }
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		public static void Quit() { Host.QuitRequested = true; }
		public static void OpenURL(string url) { Host.Log("OpenURL " + url); }
	}
}
