/*
 * Jet boost powerup. On the first fire input, or right away for an AI, it multiplies engine power
 * by 1.5 for five seconds. While boosting, FixedUpdate leaves a fading trail of ghost copies
 * ("spectres") behind the car. The trail is stored as a ring buffer. FuelOut restores the saved
 * power, fades the trail out, and calls Spent one second later. OnDestroy removes the spectre
 * objects.
 */
using UnityEngine;

public class JetPowerup : PowerupBase {
	/// <summary>
	/// Passed to Invoke, which takes seconds, so the int is converted to 5.0f.
	/// </summary>
	private static int JET_TIME = 5; // 5 seconds.
	private static float JET_SPEEDUP = 1.5f;
	/// <summary>
	/// Size of the ring buffer of trailing spectre copies.
	/// </summary>
	private static int SPECTRE_LENGTH = 8;
		
	private float originalPower;
	private int posCnt;
	private bool jetting;
	private bool fuelout;
	
	private Transform[] spectres = new Transform[SPECTRE_LENGTH];
	private Vector3[] positions = new Vector3[SPECTRE_LENGTH];
	private Quaternion[] rotations = new Quaternion[SPECTRE_LENGTH];
	/// <summary>
	/// Alpha given to the newest spectre each physics step; it only drops once the fuel is out.
	/// </summary>
	private float defTrans = 0.5f;

    // Use this for initialization
    void Start()
    {
        base.Start();
        IsActive();
        
        for (int i = 0; i < SPECTRE_LENGTH; ++i) {
			spectres[i] = SetupSpectre(cs.transform.position, cs.transform.rotation, cs.driver.car.brand, 0);
        }
    }
    
    void StartJetting()
    {
		// Sets the whole array at the original position and rotation.
        for (int i = 0; i < SPECTRE_LENGTH; ++i) {
			spectres[i].transform.position = transform.position;
			spectres[i].transform.rotation = transform.rotation;
		}
		
		if (!cs.isAI) {
			runningAudio.Play();
		}
    }
    
		private void FixedUpdate() {
			if (jetting) {
				// Progressively erases the spectre from old ones to new ones.
				for (int i = (posCnt + 1) % SPECTRE_LENGTH; i != posCnt; i = (i + 1) % SPECTRE_LENGTH) {
					Color color;
					
					color = spectres[i].renderer.material.color;
					color.a -= 0.08f;
					spectres[i].renderer.material.color = color;
				}
				
				// Makes disappear the first spectre.
				if (fuelout) {
					// From 0.5 it drops 0.015 per step, reaching zero or below after about 34
					// steps; after that the slots stop being refreshed.
					defTrans -= 0.015f;
					
					Color color = spectres[posCnt].renderer.material.color;
					color.a -= 0.08f;
					spectres[posCnt].renderer.material.color = color;
				}
				
				if (defTrans > 0.0f) {
					// Updates the array position.
					spectres[posCnt].transform.position = transform.position;
					spectres[posCnt].transform.rotation = transform.rotation;
					spectres[posCnt].renderer.material.color = new Color(1.0f, 1.0f, 1.0f, defTrans);
					// Moves to the next slot, so the oldest copy is reused for the next position.
					posCnt = (posCnt + 1) % SPECTRE_LENGTH;
				}
			}
		}

    // Update is called once per frame.
    void Update()
    {
		// jetting is never cleared, so the boost fires only once per powerup.
		if (!jetting) {
			// An AI jets on its first Update.
			bool fire = !cs.isAI && ins.IsFiring() || cs.isAI;
			
			if (fire) {
				if (!cs.isAI) {
					ss.currentConfig.achievements.Jetted();
				}
				Jet();
			}
		}
    }

	void OnDestroy() {
		for (int i = 0; i < SPECTRE_LENGTH; ++i) {
			if (spectres[i] != null) {
				Destroy(spectres[i].gameObject);
			}
		}
	}

	private void Jet() {
        // Saves the current power so FuelOut can restore it exactly.
        originalPower = cs.driver.car.enginePower;
        cs.driver.car.enginePower *= JET_SPEEDUP;

        StartJetting();

        jetting = true;
        // Time line: boost for JET_TIME seconds, then FuelOut, then Spent one second after that.
        Invoke("FuelOut", JET_TIME);
    }
    
    public void FuelOut()
    {
        cs.driver.car.enginePower = originalPower;
        fuelout = true;
        if (!cs.isAI) {
			runningAudio.Stop();  
		}
        
        Invoke("Spent", 1.0f);
    }
}
