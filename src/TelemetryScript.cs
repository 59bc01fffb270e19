/*
 * Component holding a car reference, a speed record and a telemetry text.
 */
using UnityEngine;

public class TelemetryScript : MonoBehaviour {
	private CarScript cs;
	private float speedRecord;
	private GUIText telemetry;
}
