/*
 * Places the camera high above the target car each frame, trailing its heading and widening the
 * field of view with speed. In spectacle mode it instead orbits the car at a range limited by
 * terrain. SetAsTarget must be called before updates run, since both update methods read target.
 */
using UnityEngine;

public class BirdCamera : MonoBehaviour {

	private float height = 30f;
	private float distance = 4f;
	private RaycastHit hit = new RaycastHit();
	
	private float prevFOV;
	private int terrainLayerMask;
	
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public Vector3 currentDir = new Vector3();
	[HideInInspector]
	public Vector3 prevDir = new Vector3();
	private CarScript targetScript;
	
	
	private bool isSpectating;
	private static float SPECTACLE_HEIGHT = 15;
	private static float SPECTACLE_BIAS = 7.5f;
	
	private void Awake() {
		terrainLayerMask = 1 << LayerMask.NameToLayer("Terrain");
	}


	public void SetAsTarget(Transform t, CarScript tCS) {
		target = t;
		targetScript = tCS;
	}
	
	
	public void SetSpectacle(bool toSpect) {
		if (toSpect) {
			Debug.Log("Setting camera to spectacle mode.");
			Vector3 specPos = target.position + Vector3.up * SPECTACLE_HEIGHT - Vector3.forward * SPECTACLE_BIAS;
			transform.position = specPos;
		}
			
		isSpectating = toSpect;
	}
	
	private void TurnOnSpectacle() {
		SetSpectacle(true);
	}
	
	public void SetSpectacleWithDelay(float delayInSeconds) {
		Debug.Log("Setting camera to spectacle mode in " + delayInSeconds + " seconds.");
		// Invoke finds the method by its name string, so renaming TurnOnSpectacle would break the
		// delayed switch without an error.
		Invoke("TurnOnSpectacle", delayInSeconds);
	}
		
	
	
	public Vector3 GetInitialPosition() {
		return target.position + Vector3.up * height;
	}
	
	public Quaternion GetInitialRotation() {
		Vector3 cameraInitPos = target.position + target.right * 2.0f - GetInitialPosition(); 
		return Quaternion.LookRotation(cameraInitPos, target.right);
		
	}

	
	private void FixedUpdate() {
		if (!isSpectating) {
			currentDir = Vector3.Lerp(prevDir, target.right, 3.0f * Time.deltaTime);
			prevDir = currentDir;
		}
	}
	
	
	private void LateUpdate() {
		if (!isSpectating) {
			prevFOV = camera.fieldOfView;
			
			// decide target fov
			float veloFov = Mathf.Clamp01(target.rigidbody.velocity.magnitude / 20.0f);
			// Example: at speed 10, 10/20 = 0.5 gives 50°; a speed of 20 or more gives 70°, and
			// timewarp overrides this with 80°.
			float targetFov = Mathf.Lerp(30.0f, 70.0f, veloFov);
			if (targetScript.timewarpOn) {
				targetFov = 80.0f;
			}
			
			// lerp fov
			
			float lerpedFov = Mathf.Lerp(prevFOV, targetFov, 3.0f * Time.deltaTime);
			camera.fieldOfView = lerpedFov;
	
			// camera lerp code
			float actdist = distance;
			currentDir = Vector3.Lerp(prevDir, target.right, Time.deltaTime);
			
			Vector3 base_pos = target.position + Vector3.up * height;
			Vector3 pos = base_pos - currentDir * actdist;
			pos.y = base_pos.y;
			// With currentDir near the car's front, the camera sits about 6 behind (4 + 2) and 30
			// above, aimed 2 ahead of the car.
			transform.position = pos - target.right * 2.0f;
			transform.LookAt(target.position + target.right * 2.0f);		
		} else {
			float angle = 20.0f;
			if (Time.timeScale < 0.1f) {
				// Time.deltaTime shrinks with Time.timeScale, and this factor offsets that below
				// 0.1.
				angle *= 150000; // woohoo
			}
			Ray ray = new Ray(target.position, transform.position - target.position);
			
			// Keeps the camera 21 from the car along its current bearing, pulled in to the first
			// terrain hit, then orbits it at 20° per second around world up.
			if (Physics.Raycast(ray, out hit, 21.0f, terrainLayerMask)) { // terrain raycast
				transform.position = hit.point;
			} else {
				transform.position = ray.GetPoint(21.0f);
			}
			transform.RotateAround(target.position, Vector3.up, angle * Time.deltaTime);
			transform.LookAt(target.position);
		}
	}
}
