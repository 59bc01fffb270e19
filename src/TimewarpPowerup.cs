/*
 * Rewinds every car and the race records to an earlier moment. Once every lapRecord entry is above
 * zero, FixedUpdate stores a snapshot every fourth recording step in a 32-slot ring. Each snapshot
 * holds every car's physics and waypoint state plus checkpoint, lap and cheat records. When the
 * player fires with the ring filled, all cars freeze. Rewind then steps back one slot at a time
 * while FixedUpdate interpolates between slots, and RestartRace restores the remaining state from
 * the last slot reached and calls Spent.
 */
using UnityEngine;

public class TimeWarpPowerup : PowerupBase {
    float REW_SPEED = 0.1f; // seconds to move to previous game state
    /// <summary>
    /// 32 snapshots taken every 4 steps, so a rewind spans at most 128 recording steps.
    /// </summary>
    static int MAX_SAVES = 32, REC_FREQ = 4;

    Transform[] cars;
    CarScript[] carScripts;
    int playerCarNumber;
    StartScript start;
    Checkpoint[] ckpts;

    int crawlingCounter;
    bool recording = false;
    public bool rewinding = false;
    int rewindCounter = 0;

    Vector3[,] positionSaves;
    Quaternion[,] rotationSaves;
    Vector3[,] velocitySaves;
    Transform[,] activeWps;
    int[,] wpNos;
    Vector3[,] currentTargets;

    int[,,] lapCounts;
    float[,,] passTimes;
    int[,] cheatsRecords;
    int[,] lapRecords;
    float rewCkpt;

    int recCounter = 0;

	// Use this for initialization
	void Start () {
        base.Start();
        start = GameObject.Find("Start").GetComponent(typeof(StartScript)) as StartScript;
        Transform[] tempCars = start.gs.aiCars;
        cars = new Transform[tempCars.Length];
        carScripts = new CarScript[tempCars.Length];
        for (int i=0; i<tempCars.Length; i++) {
            cars[i] = tempCars[i];
            carScripts[i] = start.gs.aiCarScripts[i];
        }

        playerCarNumber = start.gs.playerCarScript.carNumber;

        // These arrays are indexed by car number; this car's transform and the player script take
        // the player's slot.
        cars[playerCarNumber] = transform;
        carScripts[playerCarNumber] = start.gs.playerCarScript;

        positionSaves = new Vector3[cars.Length,MAX_SAVES];
        rotationSaves = new Quaternion[cars.Length,MAX_SAVES];
        velocitySaves = new Vector3[cars.Length,MAX_SAVES];
        activeWps = new Transform[cars.Length,MAX_SAVES];
        wpNos = new int[cars.Length,MAX_SAVES];
        currentTargets = new Vector3[cars.Length,MAX_SAVES];

        GridScript gs = start.gs;
        // One extra entry at the end holds the start line's checkpoint records.
        ckpts = new Checkpoint[gs.wps.Length + 1];
        for (int i=0; i < gs.wps.Length; i++) {
            ckpts[i] = gs.wpScripts[i].checkpoint;
        }
        ckpts[gs.wps.Length] = start.checkpoint;

        // Indexed as [checkpoint, slot, car].
        lapCounts = new int[ckpts.Length,MAX_SAVES,cars.Length];
        passTimes = new float[ckpts.Length,MAX_SAVES,cars.Length];
        cheatsRecords = new int[cars.Length,MAX_SAVES];
        lapRecords = new int[cars.Length,MAX_SAVES];

        IsInactive();
	}

    void Rewind() {
        rewCkpt = Time.fixedTime;

        rewindCounter--;
        // Adding MAX_SAVES before the modulo keeps the index non-negative: -1 becomes 31.
        rewindCounter = (rewindCounter + MAX_SAVES)%MAX_SAVES;

        // Reaching crawlingCounter, the oldest save, ends the rewind. This component is disabled
        // and the race resumes a second later.
        if (rewindCounter==crawlingCounter) {
            rewinding = false;
            this.enabled = false;
            Invoke("RestartRace",1f);
        } else {
            // dist counts how far back from the newest save the rewind has gone, wrapping past 0.
            int dist = crawlingCounter-rewindCounter;
            if (dist < 0) dist = crawlingCounter + MAX_SAVES - rewindCounter;

            int avDist = MAX_SAVES / 2;
            // Steps speed up while dist is below 16 and slow down after. Starting from 0.1, the
            // delay falls by 0.005 per step to 0.03 at dist 15, then rises back to 0.11.
            REW_SPEED += ((dist-avDist < 0)?-1:1)* 0.005f;

            Invoke("Rewind", REW_SPEED);
        }
    }

    void RestartRace() {
        if (!cs.isAI) runningAudio.Stop();

        // This is the slot the cars were last interpolated toward, so the restored velocities and
        // records match their pose.
        int index = (rewindCounter + 1)%MAX_SAVES;

        for (int i=0; i<cars.Length; i++) {
            carScripts[i].enabled = true;
            if (carScripts[i].isAI) carScripts[i].ai.enabled = true;
            carScripts[i].timewarpOn = false;

            cars[i].rigidbody.isKinematic = false;
            cars[i].rigidbody.velocity = velocitySaves[i,index];

            carScripts[i].activeWp = activeWps[i,index];
            carScripts[i].wpNo = wpNos[i,index];
            carScripts[i].currentTarget = currentTargets[i,index];
        }

        for (int i=0; i<ckpts.Length; i++) {
            for (int j=0; j<cars.Length; j++) {
                ckpts[i].lapCount[j] = lapCounts[i,index,j];
                ckpts[i].passTime[j] = passTimes[i,index,j];
            }
        }
        for(int i=0; i<cars.Length; i++) {
            start.lapRecord[i] = lapRecords[i,index];
            start.cheatsRecord[i] = cheatsRecords[i,index];
        }

        Spent();
    }

    void FixedUpdate () {
        if (start.hasAnyoneFinished()) {
            IsInactive(); return;
        }

        // prog runs from 0 to 1 over REW_SPEED seconds since the last Rewind, moving each car from
        // the slot just left toward rewindCounter. Lerp clamps values past 1.
        if (rewinding) {
            int index = (rewindCounter+1)%MAX_SAVES;
            float prog = (Time.fixedTime-rewCkpt)/REW_SPEED;

            for (int i=0; i<cars.Length; i++) {
                cars[i].rigidbody.position = Vector3.Lerp(positionSaves[i,index], positionSaves[i,rewindCounter], prog);
                cars[i].rigidbody.rotation = Quaternion.Lerp(rotationSaves[i,index], rotationSaves[i,rewindCounter], prog);
            }
        } else {
            if (ins.IsFiring()) {
                int index = (crawlingCounter+1) % MAX_SAVES;
                // Vector3.zero marks an unwritten slot. Firing needs the slot after the next write
                // to be filled, which first happens once 31 saves exist.
                if (positionSaves[playerCarNumber,index] != Vector3.zero) {
                    for (int i=0; i<cars.Length; i++) {
                        carScripts[i].enabled = false;
                        if (carScripts[i].isAI) carScripts[i].ai.enabled = false;
                        carScripts[i].timewarpOn = true;

                        cars[i].rigidbody.Sleep();
                        cars[i].rigidbody.isKinematic=true;
                    }
                    // rewind cars to lastest non-null save
                    rewindCounter = crawlingCounter - 1;
                    rewindCounter = (rewindCounter + MAX_SAVES)%MAX_SAVES;
                    recording = false; rewinding = true;

                    if (!cs.isAI) runningAudio.Play();

                    // The first step comes after one second. Until then rewCkpt is stale, so prog
                    // exceeds 1 and the cars sit at the newest save.
                    Invoke("Rewind",1f);
                    return;
                }
            }

            if (!recording && !rewinding) {
                // Recording waits until every lapRecord entry is above zero.
                if (Mathf.Min(start.lapRecord) > 0) recording = true;
            } else {
                recCounter++;
                // Only every fourth call records.
                if (recCounter%REC_FREQ > 0) return;

                for (int i=0; i<cars.Length; i++) {
                    positionSaves[i,crawlingCounter] = cars[i].rigidbody.position;
                    rotationSaves[i,crawlingCounter] = cars[i].rigidbody.rotation;
                    velocitySaves[i,crawlingCounter] = cars[i].rigidbody.velocity;

                    activeWps[i,crawlingCounter] = carScripts[i].activeWp;
                    wpNos[i,crawlingCounter] = carScripts[i].wpNo;
                    currentTargets[i,crawlingCounter] = carScripts[i].currentTarget;
                }
                for (int i=0; i<ckpts.Length; i++) {
                    for (int j=0; j<cars.Length; j++) {
                        lapCounts[i,crawlingCounter,j] = ckpts[i].lapCount[j];
                        passTimes[i,crawlingCounter,j] = ckpts[i].passTime[j];
                    }
                }
                for(int i=0; i<cars.Length; i++) {
                    lapRecords[i,crawlingCounter] = start.lapRecord[i];
                    cheatsRecords[i,crawlingCounter] = start.cheatsRecord[i];
                }

                // Writing the last slot marks the first full ring. IsActive acts only on a state
                // change, so later wraps do nothing more.
                if (crawlingCounter==(MAX_SAVES-1)) {
                    IsActive();
                }
                crawlingCounter = (crawlingCounter + 1) % MAX_SAVES;
            }
        }
	}
}
