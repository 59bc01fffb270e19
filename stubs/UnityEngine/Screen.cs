// Stand-in for the Unity engine: Screen (the phone's screen, 800x480 unless the host says otherwise).
namespace UnityEngine {
	public static class Screen {
		public static int width = 800;
		public static int height = 480;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
