/*
 * Base for the selection menus; it shows or hides the Go, Buy and OF buttons according to car and
 * track status. SetupButtons must run first to find the buttons under the root. ShowCorrectButtons
 * then picks one of three cases and skips any button the menu lacks.
 */
using UnityEngine;

public class ContentManagement : GenericAction {
	
	private Transform goButton;
	private Transform buyButton;
	private Transform ofButton;
	
	public void SetupButtons() {
		goButton = transform.root.FindChild("ButtonGo");
		buyButton = transform.root.FindChild("ButtonBuy");
		ofButton = transform.root.FindChild("ButtonOFsmall");
		
		// Buy stays hidden until ShowCorrectButtons finds an unavailable car.
		if (buyButton != null)
			buyButton.gameObject.active = false;
	}
	
	public void ShowCorrectButtons() {
		bool unavailable = !(Car.isAvailable(currentConfig) && TrackScript.isAvailable(currentConfig));
		bool carUnavailable = !Car.isAvailable(currentConfig);
		bool locked = (Car.isLocked(currentConfig) || TrackScript.isLocked(currentConfig));
		
		if (unavailable) {
			Debug.Log("Track/Car is NOT AVAILABLE!");
			if (goButton != null) goButton.gameObject.active = false;
			if (ofButton != null) ofButton.gameObject.active = false;
			// Buy appears only when the car is unavailable; when only the track is unavailable,
			// all three buttons stay hidden.
			if (buyButton != null && carUnavailable) {
				buyButton.gameObject.active = true;
			} else if (buyButton != null) {
				buyButton.gameObject.active = false;
			}
		} else if (locked) {
			Debug.Log("Track/Car is LOCKED!");
			if (goButton != null) {
				// In NewTournamentMenu only the car's lock matters, so a locked track still allows
				// Go.
				if (goButton.root.name == "NewTournamentMenu" && !Car.isLocked(currentConfig)) {
					Debug.Log("Enabling Tournament as this car is not locked.");
					goButton.gameObject.active = true;
				} else {
					goButton.gameObject.active = false;
				}
			}
			if (ofButton != null) ofButton.gameObject.active = false;
			if (buyButton != null) buyButton.gameObject.active = false;
		} else {
			if (goButton != null) goButton.gameObject.active = true;
			if (ofButton != null) ofButton.gameObject.active = true;
			if (buyButton != null) buyButton.gameObject.active = false;
		}
	}
}
