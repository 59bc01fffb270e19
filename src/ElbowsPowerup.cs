/*
 * Gives a car an elbow attack that hits nearby cars. Each frame, four short rays go up and down
 * from two points beside the car. When any ray finds a car, the powerup reports itself active
 * through the base class. It then strikes when the human presses fire, or when an AI has kept a
 * target in range for driverFireDelay frames. A strike pushes every hit car, plays one effect per
 * hit ray, awards elbow achievements to human players, and ends with Spent().
 */
using UnityEngine;

public class ElbowsPowerup : PowerupBase {
    /// <summary>
    /// Bit 8 set (value 256), so the rays only hit colliders on layer 8.
    /// </summary>
    const int CAR_LAYER_MASK = 1 << 8;

    private float elbowsRange = 1.5f;
    /// <summary>
    /// Equals 1,500,000, applied in one AddForceAtPosition call per hit ray.
    /// </summary>
    private float elbowsForce = 500f * 3000f;
    /// <summary>
    /// All four arrays share one index per ray: 0 and 1 point along the car's up axis, 2 and 3
    /// along its down axis; 0 and 2 start at the first elbow point, 1 and 3 at the second.
    /// </summary>
    private RaycastHit[] hits = new RaycastHit[4];
    private Vector3[] origins = new Vector3[4];
    private Vector3[] directions = new Vector3[4];
    private bool[] detection = new bool[4];
    private GameObject[] elbowsEffect = new GameObject[4];

    // Use this for initialization.
    void Start()
    {
        base.Start();

        // For each elbow, create instance of elbows effect
        for (int i = 0; i < 4; ++i)
        {
            // Each ray gets its own effect instance, created hidden so a strike can move it to the
            // hit point and show it.
            elbowsEffect[i] = (GameObject)GameObject.Instantiate(ss.elbowsEffectPrefab);
            elbowsEffect[i].SetActiveRecursively(false);
        }
    }

    // Update is called once per frame.
    void Update()
    {
        // Each elbow casts a ray to check for nearby cars.
        // If there are nearby cars and the FIRE button is pressed (or the AI has reached the delayAcc limit),
        // the car delivers a force on them.
        
        Vector3 elbowOutL = transform.position + transform.forward.normalized * 0.3f + transform.right.normalized * 0.5f;
        Vector3 elbowOutR = transform.position + transform.forward.normalized * 0.3f - transform.right.normalized * 0.5f;
        origins[0] = elbowOutL;
        origins[1] = elbowOutR;
        origins[2] = elbowOutL;
        origins[3] = elbowOutR;
        directions[0] = transform.up;
        directions[1] = transform.up;
        directions[2] = -transform.up;
        directions[3] = -transform.up;
        
        for(int i = 0; i < 4; ++i)
        {
            // Every ray is cast again every frame, so hits[i] always holds this frame's result; a
            // missed ray leaves a hit with no transform, which the strike loop uses to skip it.
            detection[i] = Physics.Raycast(origins[i], directions[i], out hits[i], elbowsRange, CAR_LAYER_MASK);
        }
        
        if (detection[0] || detection[1] || detection[2] || detection[3])
        {
            IsActive();

            // && binds tighter than ||. A human fires on input; an AI fires only on the frame
            // where delayAcc equals driverFireDelay exactly, which needs a car to stay detected
            // for that many consecutive frames.
            bool fire = !cs.isAI && ins.IsFiring() || cs.isAI && delayAcc == driverFireDelay;

            if (fire)
            {
                int hitCars = 0;

                for(int i = 0; i < 4; ++i)
                {
                    // Rays that missed have no transform and are skipped.
                    if (hits[i].transform)
                    {
                        if (!cs.isAI)
                        {
                            ss.currentConfig.achievements.ElbowedCar(hits[i].transform);

                            bool newCar = true;

                            // A car caught by several rays counts once: it is compared against
                            // earlier rays. Example: rays 0 and 2 hit car A and ray 1 hits car B,
                            // so hitCars ends at 2.
                            for(int j = 0; j < i; ++j)
                                if (hits[i].transform == hits[j].transform) newCar = false;

                            if (newCar)
                                hitCars++;
                        }
                        Debug.Log("[" + transform.name + "] is ELBOWing [" + hits[i].transform.name + "]");

                        // Pushes the hit car away from the elbow point, along the line from origin
                        // to hit point, applied at the contact point so it can also spin the car.
                        hits[i].rigidbody.AddForceAtPosition((hits[i].point - origins[i]).normalized * elbowsForce, hits[i].point);

                        (hits[i].transform.GetComponent(typeof(FastCollisions)) as FastCollisions).enabled = true;

                        elbowsEffect[i].transform.position = hits[i].point;
                        elbowsEffect[i].SetActiveRecursively(true);
                        elbowsEffect[i].animation.Play("Hit");
                        elbowsEffect[i].audio.Play();
                    }

                    // Runs for every ray, hit or missed, so each effect instance is destroyed two
                    // seconds after the strike.
                    Destroy(elbowsEffect[i], 2.0f);
                }

                // Both checks run, so three or more distinct cars unlocks the two-elbow and
                // three-elbow achievements together.
                if (!cs.isAI && hitCars >= 3)
                {
                    ss.currentConfig.achievements.unlock(Achievement.three_elbows);
                }
                if (!cs.isAI && hitCars >= 2)
                {
                    ss.currentConfig.achievements.unlock(Achievement.two_elbows);
                }

                Spent();
            }
            // Counts consecutive frames with a car in range; the else branch resets it as soon as
            // no ray hits.
            delayAcc++;
        }
        else
        {
            delayAcc = 0;
            IsInactive();
        }
    }
}
