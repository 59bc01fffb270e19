using UnityEngine;

public class FpsScript : MonoBehaviour {
	public float updateInterval = 0.5f; 
	
	private float accum = 0.0f; // FPS accumulated over the interval 
	private int frames = 0; // Frames drawn over the interval 
	private float timeleft; // Left time for current interval 
	private GUIText fpsText; 
	
	
	private static string KEYS_INFO =
		"Drive: WSAD/Arrows. Esc to quit. Backspace to restart.";
	
}
