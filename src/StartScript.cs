/*
 * Runs a race from the level's "Start" object, whose trigger collider is the start/finish line.
 * Start sizes the per-car records, sets up the HUD, the grid, the finish, powerups and obstacles,
 * then flies the camera over the track. ReadyForRace counts down and engages the cars. Each forward
 * crossing of the line counts a lap when the car passed every waypoint since its last counted lap;
 * a car past the last lap is ranked, and the player's finish ends the race.
 */
using UnityEngine;

public class StartScript : MonoBehaviour {
	
	private const float RESUME_DELAY = 1.5f;
	
	public MainHud mh;
	public SkidmarksScript skidmarksScript;
	public ParticleEmitter skidSmokeEmitter;
	public AudioSource finishAudio;
	public AudioClip timewarpRunningClip;
	public GameObject powerupPrefab, elbowsEffectPrefab, switcherEffectPrefab;
	[HideInInspector]
	public CurrentConfig currentConfig;
	[HideInInspector]
	public TrackScript ts;
	[HideInInspector]
	public GridScript gs;
	[HideInInspector]
	public Checkpoint checkpoint;
	[HideInInspector]
	public int carsNo, lapsNo;
	// per car: laps started (lapsNo + 1 when finished), passes of the last waypoint when the lap was counted
	[HideInInspector]
	public int[] lapRecord, cheatsRecord;
	[HideInInspector]
	public float[] lapStartTime, totalTime;
	// per car and lap
	[HideInInspector]
	public float[,] timeRecord;
	// car numbers from the winner on, -1 while not ranked
	[HideInInspector]
	public int[] finalRanks;
	[HideInInspector]
	public float raceStartTime, raceFinishTime;
	[HideInInspector]
	public bool raceFinished, isPaused, runningOverview;
	
	private Finish finish;
	private PowerupManager powerupManager;
	private BirdCamera birdCamera;
	private int countdown = 3;
	private float resumeAt;
	
	private void Start() {
		currentConfig = GameObject.Find("CurrentConfigHolder").GetComponent(typeof(CurrentConfig)) as CurrentConfig;
		ts = GetComponent(typeof(TrackScript)) as TrackScript;
		gs = GetComponent(typeof(GridScript)) as GridScript;
		mh.SetupHud(currentConfig);
		if (currentConfig.gameMode == GameMode.QuickRace) {
			carsNo = currentConfig.opponentsNumber + 1;
			lapsNo = currentConfig.lapsNumber;
		} else if (currentConfig.gameMode == GameMode.Tournament) {
			carsNo = Tournament.PHASE_CARS[currentConfig.tournament.phase];
			lapsNo = Tournament.LAPS_NO;
		} else {
			carsNo = 1;
			lapsNo = 1;
		}
		lapRecord = new int[carsNo];
		cheatsRecord = new int[carsNo];
		lapStartTime = new float[carsNo];
		totalTime = new float[carsNo];
		timeRecord = new float[carsNo, lapsNo];
		finalRanks = new int[carsNo];
		for (int i = 0; i < carsNo; i++) {
			finalRanks[i] = -1;
		}
		checkpoint = new Checkpoint(carsNo, mh);
		currentConfig.achievements.InitRaceSettings(currentConfig);
		gs.SetupGrid(this);
		finish = new Finish(currentConfig, this, gs.wps);
		if (currentConfig.gameMode != GameMode.TimeTrial) {
			powerupManager = new PowerupManager(this, gs.wps);
		}
		if (currentConfig.difficulty == Difficulty.Hard) {
			new ObstacleManager(gs.wps, gs.wpScripts, ts.obstaclePrefabs);
		}
		birdCamera = Camera.mainCamera.GetComponent(typeof(BirdCamera)) as BirdCamera;
		birdCamera.enabled = false;
		runningOverview = true;
		// after the spline controller has collected its points
		Invoke("StartOverview", 0f);
	}
	
	private void StartOverview() {
		(Camera.mainCamera.GetComponent(typeof(SplineController)) as SplineController).FollowSpline(this);
	}
	
	public void ReadyForRace() {
		if (!runningOverview) {
			return;
		}
		runningOverview = false;
		SplineController sc = Camera.mainCamera.GetComponent(typeof(SplineController)) as SplineController;
		(sc.GetComponent(typeof(SplineInterpolator)) as SplineInterpolator).enabled = false;
		sc.OverviewText.SetActiveRecursively(false);
		birdCamera.enabled = true;
		InvokeRepeating("CountDown", 1f, 1f);
	}
	
	private void CountDown() {
		mh.CountDown();
		if (--countdown > 0) {
			return;
		}
		CancelInvoke("CountDown");
		gs.playerCarScript.disengaged = false;
		gs.playerCar.rigidbody.isKinematic = false;
		for (int i = 0; i < gs.aiCars.Length; i++) {
			if (gs.aiCars[i] != null) {
				gs.aiCarScripts[i].ai.state = AiState.Starting;
				gs.aiCars[i].rigidbody.isKinematic = false;
			}
		}
		if (currentConfig.gameMode != GameMode.TimeTrial) {
			raceStartTime = Time.time;
			for (int i = 0; i < carsNo; i++) {
				lapStartTime[i] = raceStartTime;
			}
			powerupManager.RaceStarted();
		}
	}
	
	private void OnTriggerEnter(Collider other) {
		CarScript cs = other.transform.GetComponent(typeof(CarScript)) as CarScript;
		if (!cs || cs.timewarpOn) {
			return;
		}
		cs.onStart = true;
		int n = cs.carNumber;
		int lastWpPasses = gs.wpScripts[gs.wps.Length - 1].checkpoint.lapCount[n];
		if (Vector3.Dot(other.transform.rigidbody.velocity, transform.right) <= 0 || lapRecord[n] > lapsNo
				|| (lapRecord[n] > 0 && lastWpPasses <= cheatsRecord[n])) {
			return;
		}
		cheatsRecord[n] = lastWpPasses;
		checkpoint.RecordPass(other.transform, cs);
		if (lapRecord[n] > 0) {
			timeRecord[n, lapRecord[n] - 1] = Time.time - lapStartTime[n];
			totalTime[n] = Time.time - raceStartTime;
			lapStartTime[n] = Time.time;
		} else if (currentConfig.gameMode == GameMode.TimeTrial) {
			// the time trial's single lap is timed from the first crossing
			raceStartTime = lapStartTime[n] = Time.time;
		}
		lapRecord[n]++;
		if (lapRecord[n] <= lapsNo) {
			if (!cs.isAI) {
				mh.UpdateLap(lapRecord[n]);
			}
			return;
		}
		finalRanks[System.Array.IndexOf(finalRanks, -1)] = n;
		cs.FinishRacing();
		if (!cs.isAI) {
			finish.CheckRaceEnd();
			raceFinished = finish.raceFinished;
		}
	}
	
	private void OnTriggerExit(Collider other) {
		CarScript cs = other.transform.GetComponent(typeof(CarScript)) as CarScript;
		if (cs) {
			cs.onStart = false;
		}
	}
	
	public bool hasAnyoneFinished() {
		return finalRanks[0] != -1;
	}
	
	public void SpawnPowerup() {
		powerupManager.SpawnPowerup();
	}
	
	public void PauseRace() {
		isPaused = true;
		resumeAt = 0f;
		Time.timeScale = 0f;
		AudioListener.pause = true;
		mh.ToggleIngameMenu(true);
	}
	
	public void PrepareToResumeRace() {
		mh.ToggleIngameMenu(false);
		mh.GetReadyForResume(true);
		resumeAt = Time.realtimeSinceStartup + RESUME_DELAY;
	}
	
	public void ResumeTimeScale() {
		resumeAt = 0f;
		mh.GetReadyForResume(false);
		Time.timeScale = 1f;
		AudioListener.pause = false;
		isPaused = false;
	}
	
	private void Update() {
		// real time, as the game time stands still while paused
		if (resumeAt > 0f && Time.realtimeSinceStartup >= resumeAt) {
			ResumeTimeScale();
		}
	}
}
