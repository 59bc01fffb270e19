using System;
using UnityEngine;

public class CarScript : MonoBehaviour
{
    private const float STEER_ANGLE_CAP = 0.5f;
    private const float WRONG_WAY_CAP = 0.25f;
    private const float STEER_TRIGGER = 0.01f;
    private const int FLIP_CHECK_TRIGGER = 20;
    private const int BLOCKED_TRIGGER = 100;
    private const float FLIP_RESET_TRIGGER = 0.75f;
    private const int COLL_LAYER_MASK = 1 << 9;
    public const float maximumTurn = 2f;
    public const float minimumTurn = 1.5f;

    // Public fields
    [HideInInspector]
    public int carNumber;
    [HideInInspector]
    public bool isAI;
    [HideInInspector]
    public Driver driver;
    [HideInInspector]
    public PowerupType powerup;
    [HideInInspector]
    public AiScript ai;
    [HideInInspector]
    public InputScript ins;
    [HideInInspector]
    public StartScript start;
    [HideInInspector]
    public CarLabelScript labs;

    // Private fields
    private TrackScript trackScript;
    private GridScript grid;
    [HideInInspector]
    public Transform[] aiCars;
    [HideInInspector]
    public CarScript[] aiCarScripts;
    private CurrentConfig currentConfig;

    // Public field variables
    [HideInInspector]
    public bool disengaged = true;
    [HideInInspector]
    public bool onStart;
    [HideInInspector]
    public float steer;
    [HideInInspector]
    public float throttle;
    [HideInInspector]
    public float minMaxTurn;
    [HideInInspector]
    public float turnSpeed;
    private float lowTireStiff;
    private float highTireStiff;
    public Transform[] frontWheels;
    public Transform[] rearWheels;
    public Transform minimapPointer;
    [HideInInspector]
    public WheelFrictionCurve wfc;
    [HideInInspector]
    public WheelFrictionCurve swfc;
    private int flipCheckCnt;
    public bool iWantReflip;
    private int blockedCount;
    private float flipResetTimer;

    // waypoints
    [HideInInspector]
    public GameObject[] wps; // will be injected from GridScript
    [HideInInspector]
    public Transform activeWp;
    [HideInInspector]
    public int wpNo;
    [HideInInspector]
    public Vector3 currentTarget; // a random point close to Waypoint+(-D,+D)

    // drift and skidmarks
    private SkidmarksScript skidmarks;
    private ParticleEmitter skidSmoke;
    private float[] skidmarkTime;
    private float wrongWayThrottleModif = 1f;
    public AudioSource skidAudio;

    // engine starting debounce
    public AudioSource engineStartAudio;

    // time warping for re-flip
    [HideInInspector]
    public bool timewarpOn = false;

    // modifier of car driving
    private Vector3 dragMultiplier = new Vector3(1f, 2f, 5f);

    private Wheel[] wheels = new Wheel[4];

    private void Start() {
        wfc = new WheelFrictionCurve();
        wfc.extremumSlip = 10f;
        wfc.extremumValue = 100f;
        wfc.asymptoteSlip = 100f;
        wfc.asymptoteValue = 0f;
        wfc.stiffness = 1f;

        swfc = new WheelFrictionCurve();
        swfc.extremumSlip = 0.1f;         /* more slip => less sliding */
        swfc.extremumValue = 300f;
        swfc.asymptoteSlip = 2f;
        swfc.asymptoteValue = 150f;
        swfc.stiffness = 3f;              /* sideways grip */

        wheels[0] = SetupWheel(frontWheels[0], true);
        wheels[1] = SetupWheel(frontWheels[1], true);
        wheels[2] = SetupWheel(rearWheels[0], false);
        wheels[3] = SetupWheel(rearWheels[1], false);

        rigidbody.centerOfMass = Vector3.zero;
        rigidbody.mass = driver.car.mass;

        skidAudio.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
    }

    private Wheel SetupWheel(Transform wheelTransform, bool isFrontWheel)
    {
        Wheel wh = new Wheel();
        wh.collider = wheelTransform.GetComponent(typeof(WheelCollider)) as WheelCollider;

        wh.collider.sidewaysFriction = swfc;
        wh.collider.forwardFriction = wfc;

        wh.wheelGraphic = wheelTransform;
        return wh;
    }

    /**
     * No Unity lifecycle. Called externally.
     */
    public void SetupCar(StartScript ss, GridScript gs, Driver dr)
    {
        start = ss;
        currentConfig = ss.currentConfig;
        trackScript = ss.ts;
        grid = gs;
        wps = gs.wps;
        driver = dr;
        isAI = dr.isAI;

        lowTireStiff = TrackScript.LOW_TIRE_STIFF[(int)trackScript.currentTrack] * driver.car.grip;
        highTireStiff = TrackScript.HIGH_TIRE_STIFF[(int)trackScript.currentTrack] * driver.car.grip;

        if (isAI)
        {
            ai = GetComponent(typeof(AiScript)) as AiScript;
            ai.SetupAi(this);
            ai.state = AiState.Waiting;
            name = driver.name;
            minimapPointer.renderer.material.color = driver.color;
        }
        else
        {
            Destroy(GetComponent(typeof(AiScript)));
            ins = gameObject.AddComponent(typeof(InputScript)) as InputScript;
            name = "Player";
            tag = "Untagged";
            minimapPointer.localScale = new Vector3(10f, 10f, 1f);
            minimapPointer.Translate(0f, 0f, -1f);
            minimapPointer.renderer.material.color = Color.black;
        }

        labs = GetComponent(typeof(CarLabelScript)) as CarLabelScript;

        //When every car gets setup, this will be needed for checkpoint counts
        //initialization.
        activeWp = wps[wpNo].transform;
        currentTarget = activeWp.position;
        
        // skidmarks library
        skidmarks = ss.skidmarksScript;
        skidSmoke = ss.skidSmokeEmitter;
        skidmarkTime = new float[4];
        for (int i = 0; i < 4; i++) {
            skidmarkTime[i] = 0f;
        }
        // sound engine setup
        skidAudio.clip = skidmarks.skidClips[UnityEngine.Random.Range(0, skidmarks.skidClips.Length)];
        skidAudio.playOnAwake = true;
        skidAudio.volume = 0f;
        skidAudio.Play();
        engineStartAudio.Stop();
        Invoke("StartEngineSound", UnityEngine.Random.Range(0.5f, 1.5f));
    }

    public void StartEngineSound() {
        engineStartAudio.Play();
        EngineSound es = (transform.GetComponent(typeof(EngineSound)) as EngineSound);
        es.FAudio.Play();
    }

    /**
     * Called for the player car after all cars have loaded, so that
     * all other cars are known.
     */
    public void FinishPlayerSetup(Transform[] aiC, CarScript[] aiCS)
    {
        Debug.Log("In FinishPlayerSetup");
        if (!isAI)
        {
            aiCars = aiC;
            aiCarScripts = aiCS;
            if (currentConfig.gameMode != GameMode.TimeTrial)
            {
                InvokeRepeating("UpdateStanding", 5f, 1f);
            }
        }
    }

    /**
     * Called externally.
     */
    public void FinishRacing()
    {
        if (isAI)
        {
           ai.state = AiState.Finishing;
        }
        else
        {
            disengaged = true;
        }
        activeWp = null;
    }

    private void UpdateStanding()
    {
        if (activeWp)
        {
            Checkpoint checkpoint = start.gs.wpScripts[wpNo].checkpoint;
            int standing = 1;
            int[] lapCount = checkpoint.lapCount;
            for (int i = 0; i < lapCount.Length; i++)
            {
                if (i != carNumber)
                {
                    CarScript cs = aiCarScripts[i];
                    if (!cs.activeWp)
                    {
                        standing++;
                    }
                    else if (lapCount[i] > lapCount[carNumber])
                    {
                        standing++;
                    }
                    else if (lapCount[i] == lapCount[carNumber] && cs.activeWp == activeWp)
                    {
                        float myDis = Vector3.Distance(transform.position, activeWp.position);
                        float aiDis = Vector3.Distance(aiCars[i].transform.position, activeWp.position);
                        if (aiDis < myDis)
                        {
                            standing++;
                        }
                    }
                }
            }
            start.mh.UpdateStanding(standing.ToString() + "/" + aiCars.Length);
            start.currentConfig.achievements.RecordStanding(standing);
        }
    }

    /**
     * Called externally.
     */
    public void SwitchToNextWaypoint()
    {
        wpNo = (wpNo + 1) % wps.Length;
        activeWp = wps[wpNo].transform;
    }

    public void SwitchTargetToNextWaypoint()
    {
        currentTarget = activeWp.position;
        if(isAI) {
            currentTarget.x += UnityEngine.Random.Range(-driver.drivingSkill, driver.drivingSkill);
            currentTarget.z += UnityEngine.Random.Range(-driver.drivingSkill, driver.drivingSkill);
        }
    }

    /**
     * Called externally.
     */
    public void SwitchToPrevWaypoint(Transform waypoint)
    {
        for (int i = 0; i < wps.Length; i++)
        {
            if (wps[i].transform == waypoint)
            {
                // reset lap count from prev to curr +
                int t = i;
                while (t != wpNo)
                {
                    start.gs.wpScripts[t].checkpoint.lapCount[carNumber]--;
                    t = (t + 1) % wps.Length;
                }
                wpNo = i;
                activeWp = wps[wpNo].transform;
                currentTarget = activeWp.position;
                return;
            }
        }
    }

    private void FixedUpdate()
    {
        if (disengaged)
        {
            return;
        }

        if (!isAI) {
            throttle = ins.GetThrottle();
            steer = ins.GetSteer();
            if (throttle > 0) {
                currentConfig.achievements.goForward = true;
            }
            if (iWantReflip) {
                Debug.Log("PLAYER REQUESTED REFLIP.");
                FlipCar();
                start.mh.reflipButton.guiTexture.enabled = false;
                iWantReflip = false;
            }
        } else {
            throttle = ai.throttle;
            steer = ai.steer;
        }

        if(((++flipCheckCnt) % FLIP_CHECK_TRIGGER) == 0) {
            FlippedCheck();
            if(!isAI) {
                WrongWayCheck();
            }
        }

        // cannot steer in the air
        if (!wheels[0].collider.isGrounded && !wheels[1].collider.isGrounded)
        {
            steer = 0;
        }
        // wheels not touching the ground, don't go forward.
        if (!wheels[2].collider.isGrounded && !wheels[3].collider.isGrounded)
        {
            throttle = 0;
            blockedCount++;
            if(blockedCount == BLOCKED_TRIGGER) {
                Debug.Log("[" + transform.name + "] BLOCKED - flipping.");
                FlipCar();
                blockedCount = 0;
            }
        } else
        {
            blockedCount = 0;
        }

        // Angles and magnitudes of velocities
        Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);

        // wheels pointing left, velocity towards right means STEER: 0 degree.
        // wheels pointing left, velocity towards left (backwards slide) => STEER: 90 degree.
        float steerAngle = Vector3.Angle(localVelocity, transform.right);//(MOVE: 270)
        swfc.stiffness = Mathf.Lerp(highTireStiff, lowTireStiff, Mathf.Abs((90 - steerAngle) / 90));
        foreach (Wheel wh in wheels)
        {
            wh.collider.sidewaysFriction = swfc;
        }
        Vector3 drag = new Vector3(
            -localVelocity.x * Mathf.Abs(localVelocity.x),
            -localVelocity.y * Mathf.Abs(localVelocity.y),
            -localVelocity.z * Mathf.Abs(localVelocity.z));
        //Account for topSpeed: if this car has rather high topSpeed, then the drag should be
        // lower. This way a high speed car will go faster on a straight.
        Vector3 force = Vector3.Scale(dragMultiplier, drag);
        force.y *= driver.car.topSpeed / localVelocity.magnitude;
        if (Mathf.Abs(localVelocity.y) < 5.0f)
        {
            force.y = -localVelocity.y * dragMultiplier.y;
        }
        rigidbody.AddForce(
            transform.TransformDirection(force)
            * rigidbody.mass
            * Time.deltaTime);

        // drive engine
        float engineForce = throttle * driver.car.enginePower;
        if (throttle < 0)
        {
            engineForce *= 0.5f;
        } else
        {
            engineForce *= wrongWayThrottleModif;
        }
        rigidbody.AddForce(transform.right * engineForce);

        // steering
        if(Mathf.Abs(steer) > STEER_TRIGGER) {
            ApplySteering(localVelocity, steer);
        }
    }

    /**
     * Rotates the car. Aligns velocity vector to the model.
     */
    private void ApplySteering(Vector3 relativeVelocity, float steer) {
        // On turns, the inner wheel is at a smaller radius i.e. we go in circle. Hence transform.right,
        // which is tangent to our circle, doesn't represent car's orientation.

        // radius of circle that we need to swing for turning alogn smaller radius turns (x = sin(steer_angle)).
        float radius = 1 / Mathf.Sin((90 - steer * STEER_ANGLE_CAP * 60) * Mathf.Deg2Rad);

        // We want to lower steering if we have higher speed. min speed: 0, max speed: 1 (topSpeed).
        float steerFactor = (1 - rigidbody.velocity.magnitude / driver.car.topSpeed);
        steerFactor = Mathf.Clamp01(steerFactor); // Don't want any kind of overruns
        // And apply that to min/max turnspeed
        minMaxTurn = Mathf.Lerp(minimumTurn, maximumTurn, steerFactor);
        // Finally clamp turnspeed so that it is never faster than this.
        turnSpeed = Mathf.Clamp(
                relativeVelocity.x / radius,
                -minMaxTurn,
                minMaxTurn);

        // The following line REPLACES transform.Rotate(Vector3.up, turnSpeed, ...)
        transform.RotateAround(
            transform.position + transform.up * radius * steer,
            transform.forward,
            (turnSpeed * Mathf.Rad2Deg) * Time.deltaTime *steer);
    }

    public void WrongWayCheck() {
        float xCTarget = Vector3.Dot(currentTarget - rigidbody.position, transform.right);
        if(xCTarget < 0) { // target is behind.
            if(currentConfig.reflipEnabled) {
                start.mh.reflipButton.guiTexture.enabled = true;
            }
        } else {
            if (currentConfig.reflipEnabled)
            {
                start.mh.reflipButton.guiTexture.enabled = false;
            }
        }
    }

    public void FlippedCheck() {
        if (transform.localEulerAngles.x > 350 || transform.localEulerAngles.x < 190) {
            flipResetTimer += Time.deltaTime;
        } else {
            flipResetTimer = 0f;
        }
        if(flipResetTimer > FLIP_RESET_TRIGGER) {
            FlipCar();
        }
    }

    /// <summary>
    /// Find return point due to falling off the track
    /// </summary>
    /// <param name="reflipPos"></param>
    /// <param name="reflipRot"></param>
    /// <returns>true if position is in a waypoint, false otherwise.</returns>
    private bool FindReturnPoint(out Vector3 reflipPos, out Quaternion reflipRot) {
        float addY = 0.5f;
        Transform curr = grid.wps[wpNo].transform; // center of closest waypoint
        Transform prev = grid.wps[(wpNo + grid.wps.Length - 1) % grid.wps.Length].transform;
        Vector3 carPos = new Vector3(transform.position.x, curr.position.y + addY, transform.position.z);
        Vector3 currProjection = Vector3.Project(carPos - prev.position, (curr.position - prev.position).normalized);
        currProjection += prev.position;
        currProjection += Vector3.up * addY;
        currProjection = new Vector3(currProjection.x, carPos.y, currProjection.z);

        // if car is within the waypoint grounds, just return the car to the waypoint center.
        if(prev.collider.bounds.Contains(currProjection)) {
            Debug.Log("FLIP: car Projection inside a waypoint. Re-flipping to that waypoint center.");
            reflipPos = prev.position;
            reflipRot = prev.rotation;
            return true;
        }
        // else raycast the hell out of it - inefficient but fine.
        RaycastHit backHit;
        bool backFound = Physics.Raycast(carPos, carPos - currProjection, out backHit, Mathf.Infinity, COLL_LAYER_MASK);
        RaycastHit forwHit;
        bool forwFound = Physics.Raycast(carPos, currProjection - carPos, out forwHit, Mathf.Infinity, COLL_LAYER_MASK);
        // a ray that hits nothing (the car is off the track): back to the waypoint it passed
        reflipPos = (backFound && forwFound) ? (forwHit.point + backHit.point) * 0.5f : prev.position;
        reflipRot = Quaternion.identity; // dull rotation, just to match function types.
        return false;
    }

    public void FlipCar() {
        Debug.Log("[" + transform.name + "] Flipping the car!");

        // Try to find a position that resides within the track limits.
        Quaternion rot = Quaternion.identity;
        Vector3 pos = Vector3.zero;
        if(FindReturnPoint(out pos, out rot)) { // inside a waypoint
            Debug.Log("FLIP: car inside a waypoint. Re-rotating to that waypoint rotation.");
            transform.rotation = rot; // rotate to waypoint's painted direction
            transform.Rotate(Vector3.up, 90); // rotate to a side in waypoint's direction (doesn't matter which side really)
        } else { // fell off
            // Point car towards active waypoint.
            transform.LookAt(currentTarget);
        }
        
        // Move car up so that it doesn't hit the ground when we rotate it.
        transform.position = pos + Vector3.up * 0.5f;
        // Rotate so that we're facing the right way.
        transform.Rotate(Vector3.right, 270);
        // Finally rotate to unflip the car
        transform.Rotate(Vector3.forward, 270);
        // Reset velocity (we don't want to hit the ground at full speed)
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        flipResetTimer = 0f; // also reset flip trigger
    }

    public void DrawSkidmarks() {
        if(timewarpOn) return; // wheels don't move in timewarp

        for (int i = -1, wheelIdx = 2/*the two rear wheels*/; wheelIdx < wheels.Length; wheelIdx++) {
            Wheel wh = wheels[wheelIdx];
            i++;
            WheelCollider wc = wh.collider;
            // Skidmarks
            WheelHit skidhit = new WheelHit();
            bool grounded = wc.GetGroundHit(out skidhit);
            if (!grounded)
            {
                continue; // This wheel is in the air so it leaves no skidmark
            }

            // We want velocity of wheel contact point, not whole car.
            wh.wheelVelo = rigidbody.GetPointVelocity(skidhit.point);
            //Inverse transform of wheel makes velocity relative to wheel orientation
            wh.groundSpeed = wh.wheelGraphic.InverseTransformDirection(wh.wheelVelo);
            if (skidmarks)
            {
                if (skidmarkTime[i] < 0.02f && wh.lastSkidmark != -1)
                {
                    skidmarkTime[i] += Time.deltaTime;
                }
                else
                {
                    float timeToDrawSkidmarks = skidmarkTime[i] == 0 ? Time.deltaTime : skidmarkTime[i];
                    skidmarkTime[i] = 0f;
                    //forward wheel speed if we're not skidding.
                    float slip = Mathf.Abs(wh.groundSpeed.x) - 2; // 2 == forward speed when wheels don't skid;

                    if (slip > 0)
                    {
                        // because of the way particles are set, we must use their velocity for initial particle speed.
                        Vector3 emitVelo = transform.TransformDirection(skidSmoke.localVelocity) + skidSmoke.worldVelocity;
                        if (wh.lastSkidmark != -1)
                        {
                            // still skidding, emit particles so that they are emmited as if they were emitted
                            // between last skid position and this position.
                            // We emit a few particles but several times
                            // and then place them along the polyline.
                            float emissionOffset = UnityEngine.Random.Range(skidSmoke.minEmission, skidSmoke.maxEmission);
                            float prevEmission = wh.lastEmitTime * emissionOffset;
                            float currEmission = Time.time * emissionOffset;

                            // emit at intervals between prevEmission and currEmission
                            int countCurr = Mathf.CeilToInt(currEmission) - Mathf.CeilToInt(prevEmission);
                            int startCurr = Mathf.CeilToInt(prevEmission);

                            for (int c = 0; c <= countCurr; c++) {
                                float d = Mathf.InverseLerp(prevEmission, currEmission, startCurr + c);
                                skidSmoke.Emit(Vector3.Lerp(
                                        wh.lastEmitPosition,
                                        skidhit.point,
                                        d)
                                    + new Vector3(
                                        UnityEngine.Random.Range(-0.1f, 0.1f),
                                        UnityEngine.Random.Range(0.5f, 0.8f),
                                        UnityEngine.Random.Range(-0.1f, 0.1f)),
                                    emitVelo + wh.wheelVelo * 0.05f,
                                    UnityEngine.Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(slip * 0.1f, 0.5f, 1f),
                                    UnityEngine.Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy),
                                    Color.white);
                            }
                        }
                        else
                        {
                            skidSmoke.Emit(skidhit.point + new Vector3(
                                    UnityEngine.Random.Range(-0.1f, 0.1f),
                                    UnityEngine.Random.Range(-0.1f, 0.1f),
                                    UnityEngine.Random.Range(-0.1f, 0.1f)),
                                emitVelo + wh.wheelVelo * 0.05f,
                                UnityEngine.Random.Range(skidSmoke.minSize, skidSmoke.maxSize) * Mathf.Clamp(slip * 0.1f, 0.5f, 1f),
                                UnityEngine.Random.Range(skidSmoke.minEnergy, skidSmoke.maxEnergy),
                                Color.white);
                        }
                        wh.lastEmitPosition = skidhit.point;
                        wh.lastEmitTime = Time.time;
                        wh.lastSkidmark = skidmarks.AddSkidMark(
                            skidhit.point + rigidbody.velocity * timeToDrawSkidmarks,
                            (slip * 0.1f) * Mathf.Clamp01(skidhit.force / wc.suspensionSpring.spring),
                            wh.lastSkidmark);
                        if (isAI)
                        {
                            skidAudio.volume = Mathf.Clamp(slip * 0.3f, 0f, 0.2f);
                        }
                        else
                        {
                            skidAudio.volume = Mathf.Clamp01(slip * 0.3f);
                        }
                    }
                    else
                    {
                        wh.lastSkidmark = -1;
                        if (i == 0 || wheels[wheelIdx - 1].lastSkidmark == -1)
                        {
                            skidAudio.volume = 0f; // not while the other rear wheel skids
                        }
                    }
                }
            }
        }
    }

    /**
     * There is no AI here.
     */
    private void Update()
    {
        if (!isAI)
        {
            if (start.raceFinished)
            {
                float timeInSeconds = start.totalTime[carNumber];
                start.mh.timer.text = String.Format(@"{00}:{1:00.00}", (int)timeInSeconds / 60, timeInSeconds % 60);
            }
            else if (!disengaged)
            {
                if (start.currentConfig.gameMode != GameMode.TimeTrial || start.raceStartTime > 0f)
                {
                    float timeInSeconds = Time.time - start.raceStartTime;
                    start.mh.timer.text = String.Format(@"{00}:{1:00.00}", (int)timeInSeconds / 60, timeInSeconds % 60);
                }
            }
        }

        DrawSkidmarks();
    }
}
