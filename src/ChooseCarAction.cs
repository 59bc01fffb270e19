/*
 * Steps currentConfig.car forward or back through CarBrand. It then refreshes the car display and,
 * where a FreeChooseTrack menu exists, the track display, and updates the buttons last so they
 * reflect both.
 */
using UnityEngine;

public class ChooseCarAction : ClickableGenericAction {
	
	public bool fwd = true;
	private CarManagement carManagementScript;
	private TrackManagement trackManagementScript;
	
	private void Awake() {
		carManagementScript = transform.parent.GetComponent(typeof(CarManagement)) as CarManagement;
		// Looked up from the root, so menus without it leave the field null and the track refresh
		// is skipped.
		Transform ctmenu = transform.root.FindChild("FreeChooseTrack");
		if (ctmenu != null) {
			trackManagementScript = ctmenu.GetComponent(typeof(TrackManagement)) as TrackManagement;
		}
	}
	
	public override void ExecuteAction() {
		int carsNumber = System.Enum.GetValues(typeof(CarBrand)).Length;
		int idx = (int)currentConfig.car;
		
		// Cycles within 1..n: with 4 brands, 4 goes to 1 going forward, and 1 goes back to 4 going
		// backward.
		if (fwd)
			currentConfig.car = (CarBrand) ((idx % carsNumber) + 1);
		else {
			currentConfig.car = (CarBrand) (idx - 1 + (idx == 1 ? carsNumber : 0));
		}
		
		carManagementScript.ShowCorrectCar();
		carManagementScript.ShowCarProperties();
		if (trackManagementScript != null) {
			trackManagementScript.ShowCorrectTrack();
			trackManagementScript.ShowTrackRecordDisplay();
		}
		carManagementScript.ShowCorrectButtons();
	}
}
