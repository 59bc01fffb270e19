/*
 * Places pickups along the race path and hands powerups to cars. After RaceStarted, StartScript
 * invokes SpawnPowerup at 5 seconds and then every 15; each call puts a pickup at a random free
 * waypoint. When a car takes a pickup, PowerupScript frees that slot, lowers presentPowerups and
 * calls GrantPowerup to attach the matching component. In tournaments the player starts with a
 * TimeWarp.
 */
using UnityEngine;

public class PowerupManager {
    /// <summary>
    /// Positions must equal PowerupType's numeric values, since GrantPowerup indexes this array
    /// with the cast type.
    /// </summary>
    System.Type[] powerupTypes = new System.Type[] { typeof(PowerupBase), typeof(ElbowsPowerup), typeof(SwitcherPowerup), typeof(JetPowerup), typeof(TimeWarpPowerup) };

    StartScript startScript;

    GameObject[] wps;
    /// <summary>
    /// One flag per waypoint, true while a pickup sits beside it.
    /// </summary>
    public bool[] usedWps;
    public int presentPowerups;

    public PowerupManager(StartScript ss, GameObject[] path) {
        wps = path;
        usedWps = new bool[wps.Length];
        for (int i = 1; i < usedWps.Length; i++) usedWps[i] = false;
        startScript = ss;
    }

    static int SECONDS_TO_RESPAWN = 15, FIRST_SPAWN_AT = 5, MAX_POWERUPS = 10;

    public void RaceStarted() {
        Debug.Log("PowerupManager: race started event.");
        startScript.InvokeRepeating("SpawnPowerup", FIRST_SPAWN_AT, SECONDS_TO_RESPAWN);
        if (startScript.currentConfig.gameMode == GameMode.Tournament) {
            GameObject[] aicars = GameObject.FindGameObjectsWithTag("aicar");
            GrantPowerup(PowerupType.TimeWarp, startScript.gs.playerCarScript, null, startScript.timewarpRunningClip);
        }
    }

    public void SpawnPowerup() {
        if (!startScript.raceFinished) {
            if (presentPowerups < MAX_POWERUPS) {
                int i = -1;
                do {
                    // Integer Random.Range excludes its upper bound, so i runs from 1 to Length-2
                    // and both neighbours i-1 and i+1 exist.
                    i = Random.Range(1, wps.Length - 1);
                } while (usedWps[i]);

                GameObject g1 = wps[i];
                GameObject g2 = (Random.value > 0.5f) ? wps[i + 1] : wps[i - 1];
                // Keeps the pickup within the first tenth of the way toward a random neighbour;
                // Random.value 0.5 puts it 5% along.
                Vector3 pos = Vector3.Lerp(g1.transform.position, g2.transform.position, Random.value * 0.1f);

                usedWps[i] = true;

                GameObject powObject = (GameObject)MonoBehaviour.Instantiate(startScript.powerupPrefab, pos, Quaternion.identity);
                (powObject.GetComponent(typeof(PowerupScript)) as PowerupScript).waypathSlot = i;
                (powObject.GetComponent(typeof(PowerupScript)) as PowerupScript).powerupManager = this;
                presentPowerups++;
            } else {
                Debug.Log("MAX POWERUPS PRESENT.");
            }
        } else {
            // Stops the repeating spawn once the race has finished.
            startScript.CancelInvoke("SpawnPowerup");
        }
    }

    public void GrantPowerup(PowerupType pType, CarScript grantee, AudioClip activeClip, AudioClip runningClip) {
        grantee.powerup = pType;

        PowerupBase po = null;

        // The added component's Start runs later, so the pType assigned next is already in place
        // when Start logs and reports it.
        po = (grantee.transform.gameObject.AddComponent(powerupTypes[(int)pType]) as PowerupBase);
        po.pType = pType;

        // Only human drivers get looping, non-autoplaying sound sources and a HUD notice; the
        // powerup components decide when to play them.
        if (!grantee.isAI) {
            if (activeClip != null) {
                po.activeAudio = (grantee.gameObject.AddComponent(typeof(AudioSource)) as AudioSource);
                po.activeAudio.loop = true; po.activeAudio.playOnAwake = false;
                po.activeAudio.clip = activeClip; po.activeAudio.volume = 1f; po.activeAudio.pitch = 1f;
            }
            if (runningClip != null) {
                po.runningAudio = (grantee.gameObject.AddComponent(typeof(AudioSource)) as AudioSource);
                po.runningAudio.loop = true; po.runningAudio.playOnAwake = false;
                po.runningAudio.clip = runningClip; po.runningAudio.volume = 1f; po.runningAudio.pitch = 1f;
            }

            startScript.mh.PowerupCollected(pType);
        }        
    }

}
