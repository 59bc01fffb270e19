/*
 * Decides when a race is over and produces the results. It works on arrays held by StartScript
 * (lap counts, lap start times, per-lap times, totals and final ranks) through shared references.
 * CheckRaceEnd runs SuddenDeath outside time trials; once the player has finished, this estimates
 * times for cars still racing and places them after the cars already ranked. When every car's lap
 * count is past the lap limit, PerformFinalRanking shows the ranking, saves a time-trial ghost or
 * tournament progress, reports achievements and switches the camera.
 */
using UnityEngine;

public class Finish {
	
	private float[] lapStartTime;
	private int[] lapRecord;
	private float[] totalTime;
	private float[,] timeRecord;
	private int[] finalRanks;
	private int lapsNo;
	private int carsNo;
	
	private GameObject[] wps;
	
	public bool raceFinished = false;
	
	private CurrentConfig currentConfig;
	
	private int playerNumber;
	
	private StartScript start;
	
	/// <summary>
	/// The arrays are taken by reference, not copied, so changes made by StartScript during the
	/// race are visible here, and writes made here are visible to StartScript.
	/// </summary>
	public Finish(CurrentConfig cC, StartScript sS, GameObject[] wpsPath) {
		currentConfig = cC;
		wps = wpsPath;
		start = sS;
		finalRanks = sS.finalRanks;
		lapRecord = sS.lapRecord;
		lapStartTime = sS.lapStartTime;
		timeRecord = sS.timeRecord;
		totalTime = sS.totalTime;
		lapsNo = sS.lapsNo;
		carsNo = sS.carsNo;
		playerNumber = sS.gs.playerCarScript.carNumber;
	}
	
	/// <summary>
	/// Returns the factor by which time spent on the current lap is multiplied to estimate the
	/// whole lap. Progress is waypoint index wp plus the fraction covered on the segment from
	/// waypoint wp−1 to wp, and a lap counts as wpsNo + 1 units. For example, with 10 waypoints, wp
	/// 5 and the car halfway along, 5.5 units are done and the factor is 11 / 5.5 = 2, so 30 s
	/// spent becomes 60 s.
	/// </summary>
	private float LapCompletionRatio(int wpsNo, CarScript cs) {
		// determine the index of wp that the car is closer to
		int wp = cs.wpNo;
		// Adding wpsNo before the modulo keeps the index in range when wp is 0, which then gives
		// the last waypoint.
		int wpPrev = (wp + wpsNo - 1) % wpsNo; 

		float wpDist = Vector3.Distance(wps[wpPrev].transform.position, wps[wp].transform.position);
		float carDist = Vector3.Distance(cs.transform.position, wps[wp].transform.position);
		
		float ratioOnLastSegment = Mathf.Clamp01(carDist / wpDist);
		float completionRatio;
		completionRatio = wp + (1 - ratioOnLastSegment);
		// When wp is 0 the car is on the closing segment. If the checkpoint's lap count for this
		// car equals its lap record, that segment is counted at the end of the lap (wpsNo plus the
		// fraction) instead of near zero.
		if (wp == 0) {
			Checkpoint checkpoint = start.gs.wpScripts[0].checkpoint;
			if (checkpoint.lapCount[cs.carNumber] == lapRecord[cs.carNumber]) {
				Debug.Log("!SD! [" + cs.driver.name + "] SPECIAL CASE!");
				completionRatio = wpsNo + (1 - ratioOnLastSegment);
			}
		}
		
		return ((wpsNo + 1) / completionRatio);
	}
	
	/// <summary>
	/// Runs only after the player's lap record has passed the lap limit.
	/// </summary>
	public void SuddenDeath() {
		if (lapRecord[playerNumber] > lapsNo) {
			// Sudden Death - cars not finished with laps estimate when last finishing car finishes
			
			// find longest time of last lap from cars that have finished
			float[] maxLongestTime = new float[lapsNo];
			// maxLongestTime[i] becomes the slowest time any car has recorded for lap i + 1,
			// starting from car 0 and comparing the rest.
			for (int i = 0; i < maxLongestTime.Length; i++) {
				maxLongestTime[i] = timeRecord[0, i];
				for (int j = 1; j < carsNo; j++) {
					if (timeRecord[j, i] > maxLongestTime[i]) {
						maxLongestTime[i] = timeRecord[j, i];
					}
				}
			}
			
			//   - for cars that have not finished yet, estimate the time when they finish by
			//     scaling the time spent on the current lap with the completion ratio of that lap.
			//   - then, complete the missing laps using the longest lap time from the winners.
			int totalWpNo = wps.Length;
			// Only cars still at or below the limit are estimated. The player is already past it
			// here, so the null that aiCarScripts holds at the player's index is never looked up.
			for (int i = 0; i < lapRecord.Length; i++) {
				if (lapRecord[i] <= lapsNo) {
					float wpRatio = LapCompletionRatio(totalWpNo, start.gs.aiCarScripts[i]);
					float estimatedCurrentLapTime = (Time.time - lapStartTime[i]) * wpRatio;
					// The estimate fills the current lap's entry, since lapRecord is one-based
					// here. Each later lap up to lapsNo gets the slowest time for that lap. For
					// example, lapRecord 2 with 3 laps writes index 1 from the estimate and index
					// 2 from maxLongestTime[2].
					timeRecord[i, lapRecord[i] - 1] = estimatedCurrentLapTime;
					totalTime[i] += estimatedCurrentLapTime;
					for (int j = lapRecord[i] + 1; j <= lapsNo; j++) {
						timeRecord[i, j - 1] = maxLongestTime[j - 1];
						totalTime[i] += maxLongestTime[j - 1];
					}
				}
			}
			
			// Each empty slot (-1) in finalRanks takes the unplaced car with the smallest total,
			// and ties go to the lower car number. Setting that car's lap record to lapsNo + 1
			// removes it from later searches and makes it count as finished.
			for (int j = 0; j < finalRanks.Length; j++) {
				if (finalRanks[j] == -1) {
					float minTime = Mathf.Infinity;
					int minCar = -1;
					for (int i = 0; i < totalTime.Length; i++) {
						if (lapRecord[i] <= lapsNo && totalTime[i] < minTime) {
							minTime = totalTime[i];
							minCar = i;
						}
					}
					finalRanks[j] = minCar;
					lapRecord[minCar] = lapsNo + 1;
				}
			}
		}
	}
	
	/// <summary>
	/// The race counts as finished only when every lap record exceeds lapsNo.
	/// </summary>
	public void CheckRaceEnd() {	
		if (currentConfig.gameMode != GameMode.TimeTrial) { 
			SuddenDeath();
		}
		
		bool allDone = true;
		foreach (int rec in lapRecord) {
			if (rec <= lapsNo) {
				allDone = false; 
			}
		}
		
		raceFinished = allDone;
		
		if (raceFinished) {
			start.finishAudio.Play();
			PerformFinalRanking();
		}
	}
	
	/// <summary>
	/// Hides the race HUD, shows the ranking section and turns off the minimap camera before
	/// filling in the results.
	/// </summary>
	public void PerformFinalRanking() {
		Transform[] aiCars = start.gs.aiCars;
		Transform playerCar = start.gs.playerCar;
		CarScript playerScript = start.gs.playerCarScript;
		string sectionTitle = currentConfig.gameMode + " ranking";
		string message = string.Empty;
		
		start.raceFinishTime = Time.time;
		start.mh.gameObject.SetActiveRecursively(false);
		start.mh.rankingSection.SetActiveRecursively(true);
		GameObject mCGO = GameObject.Find("MinimapCamera");
		mCGO.camera.enabled = false;
		
		// In a time trial the player is car 0, so totalTime[0] is the player's time. The ghost is
		// saved only when it was fully recorded and there is either no personal ghost or this time
		// beats the stored one.
		if (currentConfig.gameMode == GameMode.TimeTrial) {
			// If I'm the best, save my ghost!
			GhostScript g;
			g = playerCar.GetComponent(typeof(GhostScript)) as GhostScript;
			message = string.Empty;
			if (g.Recorded()) {
				if (!currentConfig.HasPersonalGhost() || currentConfig.LoadPersonalTopTime() > totalTime[0]) {
					message += "New personal record!\n";
					g.ConcurrectSerialize(currentConfig, totalTime[0]);
				}
				if (currentConfig.ofGhost) {
					if (currentConfig.HasGhost() && currentConfig.LoadTopTime() > totalTime[0]) {
						message += "New OpenFeint record!\n";
					}
				}
			} else {
				message += "The result is not good enough to record.\n";
			}
			start.mh.SetTrialRanking(sectionTitle, playerScript.driver.name, totalTime[0], message);
		} else {
			string[] rankNames = new string[finalRanks.Length];
			float[] rankTimeStamps = new float[finalRanks.Length];
			int[] rankPoints = new int[finalRanks.Length];
			for (int i = 0; i < finalRanks.Length; i++) {
				int curCarNumber = finalRanks[i];
				// A null entry in aiCars marks the player's grid slot, so the player's script
				// supplies that rank's name.
				CarScript script = (aiCars[curCarNumber] == null)? playerScript : start.gs.aiCarScripts[curCarNumber];
				rankNames[i] = script.driver.name;
				rankTimeStamps[i] = totalTime[curCarNumber];
				if (currentConfig.gameMode == GameMode.Tournament) {
					currentConfig.tournament.UpdateResult(rankNames[i], i, totalTime[curCarNumber]);
					rankPoints[i] = currentConfig.tournament.GetPoints(rankNames[i]);
				}
			}
			
			// The fastest single lap over all cars and laps, which includes times estimated by
			// SuddenDeath.
			float bestLapTime = Mathf.Infinity;
			
			for (int i = 0; i < carsNo; i++) {
				for (int n = 0; n < lapsNo; n++) {
					if (timeRecord[i, n] < bestLapTime) {
						bestLapTime = timeRecord[i, n];
					}
				}
			}
			// {00} is argument 0 with no format, so minutes are not padded: 75.5 s shows as
			// 1:15.50.
			message = string.Format("Best lap time: {00}:{1:00.00}\n", (int)(bestLapTime/60), (bestLapTime % 60));
			
			start.mh.SetRaceRanking(sectionTitle, rankNames, rankTimeStamps, rankPoints, message);
		}

		Debug.Log("RACE FINISHED!");
		// Increment the tournament phase (if so) so the next race will be triggered...
		if (currentConfig.gameMode == GameMode.Tournament) {
			currentConfig.tournament.phase++;
			currentConfig.finishedTournamentRace = true;
			//  get jets out - or it will crash with nullref exception at the cut scene
			for (int i = 0; i < start.gs.aiCarScripts.Length; i++) {
				if (start.gs.aiCarScripts[i] != null && start.gs.aiCarScripts[i].powerup == PowerupType.Jet) {
					(start.gs.aiCarScripts[i].GetComponent(typeof(JetPowerup)) as JetPowerup).FuelOut();
				}
			}
			if (playerScript.powerup == PowerupType.Jet) {
				(playerScript.GetComponent(typeof(JetPowerup)) as JetPowerup).FuelOut();
			}
			currentConfig.SaveTournament();
		}
		
		Achievements achievements = currentConfig.achievements;
		TrackScript track = (start.transform.GetComponent(typeof(TrackScript)) as TrackScript);
		// Passes the player's zero-based finishing place to the achievements.
		for (int i = 0; i < finalRanks.Length; i++) {
			if (finalRanks[i] == playerNumber) {
				achievements.FinishedRace(track.currentTrack, playerScript.driver.car.brand, i, totalTime[playerNumber]);
			}
		}

		
		// switch to the bird camera
		BirdCamera bc = Camera.mainCamera.GetComponent(typeof(BirdCamera)) as BirdCamera;
		bc.SetSpectacleWithDelay(CurrentConfig.DELAY_AFTER_FINISH);
	}
}
