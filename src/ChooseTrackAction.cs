/*
 * Steps currentConfig.track forward or back through the values 0..n-1, wrapping at both ends, then
 * refreshes the track, record and button display.
 */
using UnityEngine;

public class ChooseTrackAction : ClickableGenericAction {
	
	public bool fwd = true;
	private TrackManagement trackManagementScript;
	
	private void Awake() {
		trackManagementScript = transform.parent.GetComponent(typeof(TrackManagement)) as TrackManagement;
	}
	
	public override void ExecuteAction() {
		int numTracks = System.Enum.GetValues(typeof(Track)).Length;
		int idx = (int) (currentConfig.track);
		if (fwd) {
			currentConfig.track = (Track)((idx+1) % numTracks);
		} else {
			// Adding numTracks keeps the remainder non-negative: with 5 tracks, 0 goes to 4 rather
			// than -1.
			currentConfig.track = (Track)((idx-1+numTracks)%numTracks);	
		}
		trackManagementScript.ShowCorrectTrack();
		trackManagementScript.ShowTrackRecordDisplay();

		trackManagementScript.ShowCorrectButtons();
	}
}
