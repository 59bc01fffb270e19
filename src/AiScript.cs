/*
 * Drives a computer car as a state machine advanced once per physics step. SetupAi must run first
 * to bind the CarScript, driver and throttle. After that, FixedUpdate calls CheckStateChange until
 * the state is Stopped. Counters in stateAccs are compared with stateDelays (steps before entering
 * a state) and stateLength (steps before leaving it).
 */
using UnityEngine;

public class AiScript : MonoBehaviour {
	private const int CAR_LAYER_MASK = 1 << 8;
	private const int COLL_LAYER_MASK = 1 << 9;
	private const int OBS_LAYER_MASK = 1 << 15;
	private const int CARCOLL_LAYER_MASK = CAR_LAYER_MASK | COLL_LAYER_MASK;
	private const int CAROBS_LAYER_MASK = CAR_LAYER_MASK | OBS_LAYER_MASK;
	private const float FRONT_CHECK_LENGTH = 2.0f;
	private const float FRONT_PASS_CHECK_LENGTH = 2.5f;
	/// <summary>
	/// While Driving below this speed, the car counts a step toward retracting; with stateDelays[0]
	/// at 4, four slow steps in a row trigger Retract.
	/// </summary>
	private const float RETRACT_TEST_MAX_SPEED = 1.5f;
	
	private float rotAng = 0.65f;

	private CarScript cs;
	private Driver driver;
	private Transform passed;
	
	[HideInInspector] 
	public float steer, throttle, targetAngle;
	// [Retract, Pass, Switch, Finish, Start]
	[HideInInspector]
	public int[] stateAccs = new int[]{0, 0, 0, 0, 0}; 
	[HideInInspector]
	public int[] stateDelays = new int[]{4, 24, 2, 5, 5}; 
	[HideInInspector]
	public int[] stateLength = new int[]{20, 50, 3, 100, 100}; 
	public AiState state = AiState.Driving;
	
	
	private static int AI_INTERVAL = 10;
	private RaycastHit hit = new RaycastHit();
	
	
	
	public void SetupAi(CarScript carScript) {
		cs = carScript;
		driver = cs.driver;
		throttle = driver.car.maxThrottle;
		// Scales the field in place, so each call multiplies it again; rotAng later caps steer
		// when the target is within 15 degrees.
		rotAng *= driver.turningSkill;
		stateDelays[2] = driver.turningReflexes;
		stateDelays[4] = driver.startReflexes;
	}
	
	
	private void CheckStateChange() {
		
		// State 0 = Retract (Driving -> Retacting)
		if ((state == AiState.Driving && rigidbody.velocity.magnitude < RETRACT_TEST_MAX_SPEED) ||
			state == AiState.Retracting) {
			stateAccs[0]++;
		} else {
			stateAccs[0] = 0;
		}

		// State 1 = Pass (Driving -> Passing)
		Vector3 raycastBasePos = transform.position + transform.forward.normalized * 0.3f;
		if ((state == AiState.Driving &&
			rigidbody.velocity.magnitude > 5.0f &&
		    Physics.Raycast(raycastBasePos, transform.right, out hit, FRONT_PASS_CHECK_LENGTH, CAR_LAYER_MASK)) ||
			state == AiState.Passing) {
			stateAccs[1]++;
		} else {
			stateAccs[1] = 0;
		}
		
		// Update states manually
		switch(state) {
			case AiState.Driving:
				// Passing outranks retracting, which outranks finishing. The pass counter can only
				// reach its delay on a step whose raycast hit, since any miss resets it to 0, so
				// hit still holds that car.
				if (stateAccs[1] >= stateDelays[1]) {		
					passed = hit.transform;
					Pass();
				} else if (stateAccs[0] >= stateDelays[0]) {
					// If Retract finds nothing ahead, the state stays Driving; the counter keeps
					// growing, so Retract is tried again every step.
					Retract();
				} else if (stateAccs[3] >= stateDelays[3]) {
					state = AiState.Finishing;
				} else {
					UpdateWithTargetPosition(cs.currentTarget);
				}
				break;

			case AiState.Waiting: break;
			
			case AiState.Starting: // State 4  (Starting -> Driving)
				stateAccs[4]++;
				if (stateAccs[4] >= stateDelays[4]) {
					cs.disengaged = false;
					state = AiState.Driving;	
				}
				break;
				
			case AiState.Switching: // State 2 (Switching -> Driving)
				stateAccs[2]++;
				if (stateAccs[2] >= stateDelays[2]) {
					stateAccs[2] = 0;
					state = AiState.Driving;
					stateAccs[0] = 0;
					cs.SwitchTargetToNextWaypoint();
				}
				break;
				
			case AiState.Passing: // State 1 (Passing -> Driving)
				// Passing ends when speed drops under 5 or after stateLength[1] (50) steps,
				// counted by the increment above.
				if (rigidbody.velocity.magnitude < 5.0f || stateAccs[1] >= stateLength[1]) {
					state = AiState.Driving;
					stateAccs[1] = 0;
				}
				break;
			
			case AiState.Retracting: // State 0 (Retracting -> Driving)
				if (stateAccs[0] >= stateLength[0]) {
					state = AiState.Driving;
					stateAccs[0] = 0;
					steer = 0.0f;
					throttle = driver.car.maxThrottle;
				}
				break;
			
			case AiState.Finishing: // State 3 (Finishing -> Stopped)
				if (stateAccs[3] == 0) {
					steer = Random.Range(-0.5f, 0.5f); // to loit as it finishes
				}
				// Throttle falls 0.02 per step, so from 0.99 it nears zero in about 49 steps, well
				// before stateLength[3] (100) forces 0 and disengages the car.
				if (throttle > 0.02f) {
					throttle -= 0.02f;
				}
				stateAccs[3]++;
				if (stateAccs[3] >= stateLength[3]) {
					throttle = 0.0f;
					cs.disengaged = true;
					state = AiState.Stopped;
				}
				break;
		}
	}
	
	
	void FixedUpdate() {	
		if (state != AiState.Stopped) {
			CheckStateChange(); // see what must be mod'd
		}
	}
	
	
	private void Retract() {
		Vector3 raycastBasePos = transform.position + transform.forward.normalized * 0.2f;
		Vector3 raycastUpPos = raycastBasePos + transform.up.normalized * 0.35f;
		Vector3 raycastDownPos = raycastBasePos - transform.up.normalized * 0.35f;
		bool hittingThingOnFront = false;
		bool hittingCarPossibility = false;
		
		hittingThingOnFront = Physics.Raycast(raycastUpPos, transform.right, FRONT_CHECK_LENGTH, COLL_LAYER_MASK) ||
							  Physics.Raycast(raycastDownPos, transform.right, FRONT_CHECK_LENGTH, COLL_LAYER_MASK);
		if (!hittingThingOnFront) {
			hittingCarPossibility = Physics.Raycast(raycastUpPos, transform.right, 1.0f, CAROBS_LAYER_MASK) ||
									Physics.Raycast(raycastDownPos, transform.right, 1.0f, CAROBS_LAYER_MASK);
		}
		
		if (hittingThingOnFront || hittingCarPossibility) {
			if (hittingThingOnFront) {
				// Mathf.Sign returns 1 for zero, so a car with no steer turns to -1. Otherwise
				// steering flips to full lock the other way for a coll-layer hit within 2, or to
				// 0.1 for a car or obstacle within 1.
				steer = -1 * Mathf.Sign(steer);
			} else {
				steer = -1 * 0.1f * Mathf.Sign(steer);
			}
			throttle = -1.0f; // reverse	
			state = AiState.Retracting;
		}
	}
	
	private void Pass() {
		Vector3 raycastBasePos = transform.position + transform.forward.normalized * 0.3f;
		
		if (Mathf.Abs(steer) < 0.2f) { // to ensure srsly no steering atm
			// The side of the passed car that this car is on (along the side axis, transform.up)
			// picks which side is probed for 1.75 and which way to steer at 0.3, away from that car;
			// a hit on that side leaves the state unchanged.
			float orientation = Vector3.Dot(transform.position - passed.position, transform.up);
			if (!Physics.Raycast(raycastBasePos,
			                    Mathf.Sign(orientation) * transform.up,
			                    1.75f,
			                    CARCOLL_LAYER_MASK)) {			
				steer = 0.3f * Mathf.Sign(orientation);
				state = AiState.Passing;
			} else {
				// stay put
			}
		}
	}

	
	
	
	

	private void UpdateWithTargetPosition(Vector3 target) {
		// get location x and y
		Vector3 targetPosition = transform.InverseTransformPoint(target);
		// Local x is the car's front, which is why the raycasts above go along transform.right.
		// Example: a target at local (10, 2) gives 11.3°, then /15 = 0.75, then it is clamped to
		// rotAng (0.65 with turningSkill 1). Beyond 15° steer is a full ±1, with no rotAng clamp.
		targetAngle = Mathf.Atan2(targetPosition.y, targetPosition.x) * Mathf.Rad2Deg;
		float limitAngle = 15.0f;
		if (Mathf.Abs(targetAngle) > limitAngle) {
			targetAngle = 1.0f * Mathf.Sign(targetAngle);
		} else {
			targetAngle = targetAngle / limitAngle;
			targetAngle = Mathf.Clamp(targetAngle, -rotAng, rotAng);
		}
		steer = targetAngle;
	}	

}
