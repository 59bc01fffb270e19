/*
 * Runs one pickup on the track. On start it picks a type with value 1 to 3, shows that type's
 * marker and chooses its sound. When a car touches it, the pickup hands the powerup over through
 * PowerupManager.
 */
using UnityEngine;

public class PowerupScript : MonoBehaviour {
    [HideInInspector]
    public PowerupType pType;
    [HideInInspector]
    public int waypathSlot;
    [HideInInspector]
    public PowerupManager powerupManager;

    public Transform elbowsMarker, switcherMarker, jetMarker;
    public AudioClip elbowsActiveClip, switcherActiveClip, jetRunningClip;
    AudioClip activeClip, runningClip;

	// Use this for initialization
	void Start () {
        pType = (PowerupType)Random.Range(1, 4);

        switch (pType) {
            case PowerupType.Elbows: elbowsMarker.renderer.enabled = true;
                activeClip = elbowsActiveClip;
                break;
            case PowerupType.Switcher: switcherMarker.renderer.enabled = true;
                activeClip = switcherActiveClip;
                break;
            case PowerupType.Jet: jetMarker.renderer.enabled = true;
                runningClip = jetRunningClip; break;
            default: break;
        }

        animation.Play("Rotate");
	}

    void OnTriggerEnter(Collider other) {
        CarScript cs = other.transform.GetComponent(typeof(CarScript)) as CarScript;
        if (cs) {
            // Cars inside a running time warp cannot collect.
            if(cs.timewarpOn) return;

            PowerupBase pb = other.transform.GetComponent(typeof(PowerupBase)) as PowerupBase;
            // A car holds one powerup at a time. A held TimeWarp is given up for the new one; any
            // other held type blocks collection.
            if (pb && pb.pType != PowerupType.TimeWarp) {
                if (!cs.isAI) cs.start.mh.PowerupCantReplace(pb.pType);
                return;
            } else if (pb) {
                if (!cs.isAI) cs.start.mh.TimewarpReplaced(pType);
                pb.Spent();
            }

            // Disabling the collider first stops another car, or a repeated trigger, from
            // collecting the same pickup while Enlarge plays.
            collider.enabled = false;
            powerupManager.GrantPowerup(pType, cs, activeClip, runningClip);
            powerupManager.presentPowerups--;
            powerupManager.usedWps[waypathSlot] = false;

            animation.Play("Enlarge");
            audio.Play();
        }
    }

    void Collected() {
        Destroy(transform.gameObject);
    }

}
