// Stand-in for the Unity engine: Input (the touches and keys the host feeds for each step).
namespace UnityEngine {
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319 }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;

		public Touch(int fingerId, Vector2 position, TouchPhase phase) {
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}

	public class Compass {
		public bool enabled;
	}

	public static class Input {
		public static Compass compass = new Compass();

		public static Touch[] touches { get { return (Touch[]) Host.Touches.Clone(); } }
		public static int touchCount { get { return Host.Touches.Length; } }
		public static bool GetKeyDown(KeyCode key) { return Host.KeysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return Host.KeysHeld.Contains(key) || Host.KeysDown.Contains(key); }

		// The arrow keys, without smoothing.
		public static float GetAxis(string axisName) {
			// Only the arrow keys count here; Unity's default axes also read WASD and joysticks.
			if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			// Unknown axis names give 0 here; Unity throws.
			return 0f;
		}
	}
}
