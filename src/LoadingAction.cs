/*
 * Loads the chosen track's scene right away: in Tournament mode the track for the current phase,
 * otherwise currentConfig.track. This needs the CurrentConfigHolder object.
 */
using UnityEngine;

public class LoadingAction : MonoBehaviour {
	
	private void Start() {
		GameObject cch = GameObject.Find("CurrentConfigHolder");
		CurrentConfig cc = cch.GetComponent(typeof(CurrentConfig)) as CurrentConfig;
		
		if (cc.gameMode == GameMode.Tournament) {
			Application.LoadLevel(TrackScript.getTrackName(Tournament.TOUR_TRACKS[cc.tournament.phase]));
		} else {
			Application.LoadLevel(TrackScript.getTrackName(cc.track));
		}
	}
}
