/*
 * Shared base for the powerup components attached to a car. It finds the car's scripts, reports
 * collection, activation and use to the HUD handler for human drivers, and removes itself once
 * used. Subclasses call Start from their own Start, switch between IsActive and IsInactive as
 * their conditions change, and finish with Spent. AI cars get no input script; instead, their fire
 * delay is scaled by the driver's reflexes.
 */
using UnityEngine;

public class PowerupBase : MonoBehaviour {
    public PowerupType pType;

    public AudioSource activeAudio;
    public AudioSource runningAudio;

    /// <summary>
    /// Frames an AI must keep a valid target before firing. Start scales it by reflexes:
    /// startReflexes 5 gives (int)(15*0.5) = 7.
    /// </summary>
    protected int driverFireDelay = MAX_FIRE_DELAY;
    static int MAX_FIRE_DELAY=15;

    protected CarScript cs;
    protected InputScript ins;
    protected GridScript gs;

    protected StartScript ss;

    protected int delayAcc = 0;

    protected bool powActive = false;

	// Use this for initialization
	public void Start () {
        cs = (transform.GetComponent(typeof(CarScript)) as CarScript);
        if (!cs.isAI)
            ins = cs.ins;
        else
            driverFireDelay = (int) (MAX_FIRE_DELAY*(cs.driver.startReflexes/10f));

        ss = cs.start;
        gs = ss.gs;

        IsCollected();

        Debug.Log("["+cs.driver.name+"] just collected a powerup of type ("+pType+") with dFDelay="+driverFireDelay);
	}
	
    protected void IsCollected() {
        if (!cs.isAI) {
            cs.start.mh.PowerupCollected(this.pType);
        }
    }
    /// <summary>
    /// IsActive and IsInactive notify the HUD and touch the sound only when the state changes, so
    /// subclasses can call them every frame.
    /// </summary>
    protected void IsActive() {
        if (!cs.isAI && !powActive) {
            cs.start.mh.PowerupState(true);
            if(activeAudio!=null) activeAudio.Play();
        }
        powActive = true;
    }
    protected void IsInactive() {
        if (!cs.isAI && powActive) {
            cs.start.mh.PowerupState(false);
            if (activeAudio != null) activeAudio.Stop();
        }
        powActive = false;
    }
    /// <summary>
    /// Clears the car's powerup slot so another can be collected, then destroys this component. For
    /// human drivers it also flags tournament use and removes the active sound source.
    /// </summary>
    public virtual void Spent() {
        cs.powerup = PowerupType.Nothing;
        if (!cs.isAI) {
            cs.start.mh.PowerupSpent();
            if (cs.start.currentConfig.gameMode == GameMode.Tournament) {
                cs.start.currentConfig.tournament.playerUsedPowerup = true;
            }
            if (activeAudio != null) Destroy(activeAudio);
        }
        Destroy(this);
    }

    /// <summary>
    /// Builds a translucent ghost car of the given brand at a pose. Meshes and materials are
    /// indexed by brand minus one, so brand 1 takes the first entry.
    /// </summary>
    protected Transform SetupSpectre(Vector3 pos, Quaternion rot, CarBrand brand, float alpha) {
        GameObject originsp = (GameObject)Instantiate(gs.ghostCarPrefab, pos, rot);
        Destroy(originsp.transform.FindChild("MinimapPointer").gameObject);
        MeshFilter originmf = (MeshFilter)originsp.GetComponent(typeof(MeshFilter));
        originsp.renderer.material = gs.ghostMaterials[(int)brand - 1];
        originmf.mesh = gs.ghostMeshes[(int)brand - 1];
        originsp.renderer.material.color = new Color(1, 1, 1, alpha);
        originsp.transform.localScale = Vector3.one;
        originsp.name = "Spectre";

        return originsp.transform;
    }

}
