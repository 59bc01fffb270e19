/*
 * Builds the starting grid for a race. SetupGrid collects waypoints and grid positions by tag and
 * sorts each by object name, so array order follows the names. It then places cars for the game
 * mode: a random field with the player on a random slot for a quick race, the tournament's drivers
 * in standing order, or a lone player car with a recorder and an optional replaying ghost for a
 * time trial. Each car goes through SetupCar, which fills aiCars, aiCarScripts and the player
 * fields. SetupGrid ends by aiming the camera at a car and finishing the player's setup.
 */
using UnityEngine;

public class GridScript : MonoBehaviour {
	
	public GameObject ghostCarPrefab;
	public GameObject ghostGhostPrefab;
	public GameObject[] carBrandPrefabs;
	public Material[] ghostMaterials;
	public Mesh[] ghostMeshes;
	private Transform mainCamera;
	[HideInInspector]
	public StartScript start;
	private GameObject[] positions;
	[HideInInspector]
	public GameObject[] wps;
	[HideInInspector]
	public Transform[] aiCars;
	[HideInInspector]
	public CarScript[] aiCarScripts;
	[HideInInspector]
	public Transform playerCar;
	[HideInInspector]
	public CarScript playerCarScript;
	[HideInInspector]
	public Transform ghostCar;
	[HideInInspector]
	public WaypointScript[] wpScripts;
	private CurrentConfig currentConfig;
	
	/// <summary>
	/// Spawns one car at a grid position and registers it under carNumber. In a time trial the spot
	/// is exact; in other modes x and z get up to 0.7 units of random offset and the car a small
	/// random turn.
	/// </summary>
	private Transform SetupCar(Transform gridPosition, int carNumber, Driver driver) {
		Vector3 position = gridPosition.position;
		// manually perturb the base position for a little car shuffle
		if (currentConfig.gameMode != GameMode.TimeTrial) {
			position.x += Random.value * 0.7f;
			position.z += Random.value * 0.7f;
		}
		// Prefabs are indexed by brand value minus one, so brand values start at 1 and the array
		// must follow the enum order.
		GameObject car = (GameObject) Instantiate(carBrandPrefabs[(int) driver.car.brand - 1],
		                                          position, gridPosition.rotation);

		CarScript cs = car.transform.GetComponent(typeof(CarScript)) as CarScript;
		cs.SetupCar(start, this, driver);
			
		if (!driver.isAI) {
			cs.ins.mh = start.mh;
			cs.ins.SetupSteering(cs);
			// In a time trial aiCars has no entries, so the player is stored only in the player
			// fields. In other modes the player's slot in the AI arrays is set to null, and Finish
			// and the camera code read that null as the player.
			if (currentConfig.gameMode != GameMode.TimeTrial) { 
				aiCars[carNumber] = null;
				aiCarScripts[carNumber] = null; 
			}
			playerCar = car.transform;
			playerCarScript = cs;
		} else {
			aiCars[carNumber] = car.transform;
			aiCarScripts[carNumber] = cs;
		}

		car.transform.Rotate(Vector3.right, 270);
		if (currentConfig.gameMode != GameMode.TimeTrial) {
			// A random turn of −5 to 5 degrees about the car's local forward axis.
			car.transform.Rotate(Vector3.forward, Random.value * 10 - 5);
		}
		cs.disengaged = true;
		cs.carNumber = carNumber;
		EngineSound es = car.transform.GetComponent(typeof(EngineSound)) as EngineSound;
		if (es != null) {
			es.SetEngineSound(cs.driver.car.brand);
		}
		// Cars start kinematic and disengaged so physics does not move them on the grid.
		car.GetComponent<Rigidbody>().isKinematic = true;
		
		return car.transform;
	}
	
	/// <summary>
	/// Spawns a ghost car dressed with the brand's material and mesh and adds a GhostScript to it.
	/// When a track string is given, the script is set to replay that track.
	/// </summary>
	private Transform SetupGhostCar(Transform gridPosition, string track, CarBrand brand) {
		GameObject ghostCar = (GameObject) Instantiate(ghostCarPrefab, gridPosition.position, gridPosition.rotation);
		MeshFilter mf = ghostCar.GetComponent(typeof(MeshFilter)) as MeshFilter;
		ghostCar.GetComponent<Renderer>().material = ghostMaterials[(int) brand - 1];
		mf.mesh = ghostMeshes[(int) brand - 1];
		ghostCar.transform.FindChild("MinimapPointer").GetComponent<Renderer>().material.color = Driver.ghostColor;
		ghostCar.transform.localScale = Vector3.one;
		ghostCar.name = "Ghost";
		ghostCar.transform.Rotate(Vector3.right, 270);
		GhostScript ghostScript = ghostCar.gameObject.AddComponent(typeof(GhostScript)) as GhostScript;
		if (track != null) {
			ghostScript.play = true;
			ghostScript.playTrack = track;
		} else {
			ghostScript.play = false;
		}
		
		return ghostCar.transform;
	}
	
	public void SetupGrid(StartScript sS) {
		currentConfig = sS.currentConfig;
		mainCamera = Camera.mainCamera.transform;
		LevelMusic lm = mainCamera.GetComponent(typeof(LevelMusic)) as LevelMusic;
		lm.SetupLevelMusic(currentConfig);
		start = sS;
		wps = GameObject.FindGameObjectsWithTag("wp");
		// sort waypoints by name
		System.Array.Sort(wps, delegate(GameObject t1, GameObject t2) { return t1.name.CompareTo(t2.name); } );
		
		// Every waypoint script is set up for the number of cars, in the sorted order.
		wpScripts = new WaypointScript[wps.Length];
		for (int i = 0; i < wps.Length; i++) {
			wpScripts[i] = wps[i].GetComponent(typeof(WaypointScript)) as WaypointScript;
			wpScripts[i].SetupWaypoint(start.carsNo, start);
		}
		positions = GameObject.FindGameObjectsWithTag("pos");
		// sort grid positions by name
		System.Array.Sort(positions, delegate(GameObject t1, GameObject t2) { return t1.name.CompareTo(t2.name); } );
		
		if (currentConfig.gameMode == GameMode.QuickRace) {
			// One car per opponent plus the player, capped by the number of grid positions.
			int carsToPlay = Mathf.Min(currentConfig.opponentsNumber + 1, positions.Length);
			aiCars = new Transform[carsToPlay];
			aiCarScripts = new CarScript[carsToPlay];
			// Random.Range with ints excludes the top, so the player's slot is any index from 0 to
			// carsToPlay − 1. Shuffling the names first varies which name each AI index gets.
			int playerPosition = Random.Range(0, carsToPlay);
			Driver.shuffleNames();
			for (int i = 0; i < carsToPlay; i++) {
				SetupCar(positions[i].transform, i, new Driver(i, i != playerPosition, currentConfig));
				if (i == playerPosition) {
					// Standing is shown one-based: grid slot 2 of 6 shows 3/6.
					start.mh.UpdateStanding((i + 1).ToString() + "/" + carsToPlay);
				}
			}
		} else if (currentConfig.gameMode == GameMode.Tournament) {
			Tournament t = currentConfig.tournament;
			// The field size comes from the tournament phase. Grid slot i goes to the driver at
			// place i in the current standings, so carNumber is the grid slot, not the tournament
			// driver index.
			int carsToPlay = Mathf.Min(Tournament.PHASE_CARS[t.phase], positions.Length);
			aiCars = new Transform[carsToPlay];
			aiCarScripts = new CarScript[carsToPlay];
			int[] order = t.DriverStanding();
			for (int i = 0; i < carsToPlay; i++) {
				int driver = order[i];
				SetupCar(positions[i].transform, i, t.drivers[driver]);
				if (driver == t.playerNumber) {
					start.mh.UpdateStanding((i + 1).ToString() + "/" + carsToPlay);
				}
			}
		} else if (currentConfig.gameMode == GameMode.TimeTrial) {
			aiCars = new Transform[0];
			// The player takes the first grid position as car 0, which matches Finish's use of
			// index 0 in time trials.
			playerCar = SetupCar(positions[0].transform, 0, new Driver(0, false, currentConfig));
			GhostScript ghostScript = playerCar.gameObject.AddComponent(typeof(GhostScript)) as GhostScript;
			ghostScript.record = true;
			// With a saved ghost, it replays from the same grid spot using the configured car
			// brand, and its best time is shown.
			if (currentConfig.HasGhost()) {
				ghostCar = SetupGhostCar(positions[0].transform, currentConfig.LoadGhost(), currentConfig.car);
				start.mh.UpdateGhost(true, currentConfig.LoadTopTime());
			} else {
				start.mh.UpdateGhost(false, 0);
			}
		}
		
		// The camera follows the player when asked or when there are no AI cars. Otherwise it
		// follows AI slot 0, or slot 1 when slot 0 is the player, and the followed number is
		// stored in the config.
		if (currentConfig.trackingPlayer || aiCars.Length == 0) {
			(mainCamera.GetComponent(typeof(BirdCamera)) as BirdCamera).SetAsTarget(playerCar, playerCarScript);
		} else {
			int tracked = (aiCars[0] == null) ? 1 : 0;
			(mainCamera.GetComponent(typeof(BirdCamera)) as BirdCamera).SetAsTarget(aiCars[tracked], aiCarScripts[tracked]);
			currentConfig.trackingAINumber = tracked;
		}
		
		// Runs last, so the AI arrays are complete when handed to the player's script.
		playerCarScript.FinishPlayerSetup(aiCars, aiCarScripts);
	}
}
