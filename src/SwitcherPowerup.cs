/*
 * Lets a car swap places with a car to its right. Update casts a sideways ray each frame, shows a
 * beam while the target is valid, and fires on player input or after the AI delay. SwitchStart
 * freezes both cars, and SpectreExchange creates two ghosts that FixedUpdate slides across each
 * other over 20 physics steps. SwitchFinish then swaps pose, waypoint progress and checkpoint
 * records, restores each car's own velocity and calls Spent. The switching flag keeps Update idle
 * during the swap.
 */
using UnityEngine;

public class SwitcherPowerup : PowerupBase {
    /// <summary>
    /// Layer 8 holds cars; any layer 11 object on the line between the cars blocks the beam.
    /// </summary>
    static int carLayerMask = 1 << 8, startLayerMask = 1 << 11;
    static int SWITCHING_TIME=20;
    /// <summary>
    /// Seconds of unbroken aim, measured in real time, a human needs to unlock the sniper
    /// achievement.
    /// </summary>
    static float SNIPER_TIME=3f;

    LineRenderer switcherEffect;
    CarScript origincs, targetcs;

    float switcherRange = 12f;

    bool switching = false;

    int swCnt = 0;

    Transform originsp, targetsp;

    Vector3 originInitPosition, targetInitPosition, originVelocity, targetVelocity;
    Quaternion originInitRotation, targetInitRotation;

    bool stillTracking = false;
    float trackingStartTime = float.PositiveInfinity;

    Vector3 upOffset = Vector3.up*0.2f;

	// Use this for initialization
	void Start () {
        base.Start();

        GameObject go = (GameObject)Instantiate(ss.switcherEffectPrefab);
        switcherEffect = (go.GetComponent(typeof(LineRenderer)) as LineRenderer);
        switcherEffect.renderer.enabled = false;

        origincs = (transform.GetComponent(typeof(CarScript)) as CarScript);
	}
	
	// Update is called once per frame
	void Update () {
        // While a swap is running, nothing may retarget or fire again.
        if (switching) return;
        switcherEffect.renderer.enabled = false;

        if (cs.disengaged) return;

        bool resetDelay = true;

        // The ray starts half a unit ahead of the car's centre and looks to its right, out to
        // switcherRange.
        Vector3 pos = transform.position+transform.forward.normalized*0.5f;
        RaycastHit hit;

        if (Physics.Raycast(pos, transform.right, out hit, switcherRange, carLayerMask)) {
            targetcs = (hit.transform.GetComponent(typeof(CarScript)) as CarScript);

            // Both cars need an active waypoint and must be off the start before the beam can
            // lock.
            if (targetcs.activeWp && origincs.activeWp) {
                if (!targetcs.onStart && !origincs.onStart) {

                    if (!Physics.Linecast(transform.position, hit.transform.position, startLayerMask)) {
                        IsActive();

                        switcherEffect.SetPosition(0, transform.position + upOffset);
                        switcherEffect.SetPosition(1, hit.transform.position + upOffset);
                        switcherEffect.renderer.enabled = true;

                        if (!origincs.isAI) {
                            if (!stillTracking) {
                                stillTracking = true;
                                trackingStartTime = Time.realtimeSinceStartup;
                            } else {
                                if ((Time.realtimeSinceStartup - trackingStartTime) >= SNIPER_TIME) {
                                    origincs.start.currentConfig.achievements.unlock(Achievement.sniper);
                                }
                            }
                        }

                        // The AI fires when delayAcc equals driverFireDelay. With a delay of 7,
                        // delayAcc counts from 0 to 7 over seven aimed frames and the shot comes
                        // on the eighth; a delay of 0 fires at once.
                        bool canFire = (!this.origincs.isAI && (ins.IsFiring())) ||
                                       ( this.origincs.isAI && (this.delayAcc == this.driverFireDelay));

                        if (canFire) {
                            Debug.Log("[" + this.transform.name + "] fired the Switcher at [" + hit.transform.name + "].");

                            if (!origincs.isAI) {
                                ss.currentConfig.achievements.SwitchedCar(hit.transform);
                                activeAudio.Stop();
                            }
                            switcherEffect.audio.Play();
                            SwitchStart(transform, hit.transform);
                        } else if (hit.distance > 5f) {
                            delayAcc++;
                            resetDelay = false;
                        }
                    } else {
                        IsInactive();
                    }

                } else {
                    IsInactive();
                }
            } else {
                IsInactive();
            }
        } else {
            IsInactive();
        }

        // RESETS
        if (origincs.isAI && resetDelay) {
            delayAcc = 0;
            IsInactive();
        }

        // Sniper timing breaks whenever the beam is hidden this frame.
        if (!switcherEffect.renderer.enabled) stillTracking = false;
	}

    /// <summary>
    /// Exchanges the two cars' lap count and pass time in one checkpoint's per-car arrays, which
    /// are indexed by car number.
    /// </summary>
    void SwapCheckpoint(Checkpoint cp, int cn1, int cn2) {
        int tempLap = cp.lapCount[cn1];
        cp.lapCount[cn1] = cp.lapCount[cn2];
        cp.lapCount[cn2] = tempLap;

        float tempTime = cp.passTime[cn1];
        cp.passTime[cn1] = cp.passTime[cn2];
        cp.passTime[cn2] = tempTime;
    }

    /// <summary>
    /// Half-alpha ghosts mark both starting poses; the saved poses are the endpoints FixedUpdate
    /// interpolates between.
    /// </summary>
    void SpectreExchange() {
        // Show spectres
        originsp = SetupSpectre(origincs.transform.position, origincs.transform.rotation,
                                 origincs.driver.car.brand, 0.5f);
        originInitPosition = origincs.transform.position;
        originInitRotation = origincs.transform.rotation;

        targetsp = SetupSpectre(targetcs.transform.position, targetcs.transform.rotation,
                                 targetcs.driver.car.brand, 0.5f);
        targetInitPosition = targetcs.transform.position;
        targetInitRotation = targetcs.transform.rotation;

        switching = true;
    }

    void FixedUpdate() {
        if (switching) {
            // t = swCnt/20, so step 10 puts each ghost midway and step 20 puts it on the other
            // car's starting pose, where the swap completes.
            swCnt++;
            originsp.transform.position = Vector3.Lerp(originInitPosition, targetInitPosition, (float) swCnt/SWITCHING_TIME);
            targetsp.transform.position = Vector3.Lerp(targetInitPosition, originInitPosition, (float) swCnt/SWITCHING_TIME);
            originsp.transform.rotation = Quaternion.Lerp(originInitRotation, targetInitRotation, (float) swCnt/SWITCHING_TIME);
            targetsp.transform.rotation = Quaternion.Lerp(targetInitRotation, originInitRotation, (float) swCnt/SWITCHING_TIME);

            if (swCnt == SWITCHING_TIME) {
                switching = false;
                SwitchFinish();
            }
        }
    }

    void SwitchStart(Transform origin, Transform target) {
        targetcs = (target.GetComponent(typeof(CarScript)) as CarScript);


        Debug.Log("SWITCH between "+origincs.driver.name+" and "+targetcs.driver.name+" STARTed.");

        // AI cars wait, and both bodies turn kinematic so physics holds them still during the
        // ghost animation. Their velocities are kept for SwitchFinish.
        if (origincs.isAI) { origincs.ai.state = AiState.Waiting; }
        if (targetcs.isAI) { targetcs.ai.state = AiState.Waiting; }

        originVelocity = origin.rigidbody.velocity; origin.rigidbody.isKinematic = true;
        targetVelocity = target.rigidbody.velocity; target.rigidbody.isKinematic = true;

        switcherEffect.renderer.enabled = false;

        SpectreExchange();
    }

    void SwitchFinish() {
        switcherEffect.audio.Stop();
        // destroy spectres
        Destroy(originsp.gameObject);
        Destroy(targetsp.gameObject);

        // swap checkpoint stats
        GameObject[] wps = origincs.wps;

        // Records are swapped on each checkpoint from the lower waypoint number up to, but not
        // including, the higher one. With the origin at 3 and the target at 7, checkpoints 3 to 6
        // are swapped, so each car inherits the other's lap state over that stretch.
        if (targetcs.wpNo > origincs.wpNo) {
            for (int i=origincs.wpNo; i < targetcs.wpNo; i++) {
                Checkpoint cp = origincs.start.gs.wpScripts[i].checkpoint;
                SwapCheckpoint(cp,origincs.carNumber,targetcs.carNumber);
            }
        } else if (targetcs.wpNo < origincs.wpNo) {
            for (int i=targetcs.wpNo; i < origincs.wpNo; i++) {
                Checkpoint cp = origincs.start.gs.wpScripts[i].checkpoint;
                SwapCheckpoint(cp,origincs.carNumber,targetcs.carNumber);
            }
        }

        // swap positions and waypoints
        Vector3 up_position = origincs.transform.position;
        Quaternion up_rotation = origincs.transform.rotation;
        Transform up_activeWp = origincs.activeWp;
        int up_wpNo = origincs.wpNo;
        Vector3 up_currentTarget = origincs.currentTarget;

        // Pose and waypoint tracking trade places through the saved copies. Velocity below is not
        // exchanged, so each car keeps its own speed at its new spot.
        origincs.transform.position = targetcs.transform.position;
        origincs.transform.rotation = targetcs.transform.rotation;
        origincs.activeWp = targetcs.activeWp;
        origincs.wpNo = targetcs.wpNo;
        origincs.currentTarget = targetcs.currentTarget;

        targetcs.transform.position = up_position;
        targetcs.transform.rotation = up_rotation;
        targetcs.activeWp = up_activeWp;
        targetcs.wpNo = up_wpNo;
        targetcs.currentTarget = up_currentTarget;

        origincs.transform.rigidbody.isKinematic = false;
        targetcs.transform.rigidbody.isKinematic = false;   

        origincs.transform.rigidbody.velocity = originVelocity;
        targetcs.transform.rigidbody.velocity = targetVelocity;

        // AI drivers resume driving with steering centred and full throttle.
        if (origincs.isAI) {
            origincs.ai.state = AiState.Driving;
            origincs.ai.stateAccs[0] = 0; origincs.steer = 0f; origincs.ai.throttle = origincs.driver.car.maxThrottle;
        }
        if (targetcs.isAI) {
            targetcs.ai.state = AiState.Driving;
            targetcs.ai.stateAccs[0] = 0; targetcs.steer = 0f; targetcs.ai.throttle = targetcs.driver.car.maxThrottle;
        }

        Debug.Log("SWITCH between "+origincs.driver.name+" and "+targetcs.driver.name+" DONE.");

        // Ends the powerup; this component is destroyed.
        Spent();
    }

}
