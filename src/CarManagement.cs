/*
 * Shows the car chosen in currentConfig: only its model and plate are enabled, a ghost material is
 * swapped in when the car is locked or unavailable, and the property texts are filled in. OnEnable
 * re-reads the config and finds the menu buttons before the display methods run, because those
 * methods use both.
 */
using UnityEngine;

public class CarManagement : ContentManagement {
	
	/// <summary>
	/// Indexed by the brand's enum value minus one.
	/// </summary>
	public Material[] ghostMaterials;
	
	void OnEnable() {
		// Runs GenericAction.Start here so currentConfig is fresh each time the menu is shown;
		// SetupButtons must come before ShowCorrectButtons.
		Start();
		SetupButtons();
		ShowCorrectCar();
		ShowCarProperties();
		ShowCorrectButtons();				
	}
	
	public void ShowCorrectCar() {
		// Child names must equal CarBrand names, both for this match and for Enum.Parse below.
		foreach (Transform child in transform.FindChild("CarModels")) {
			if (child.name == currentConfig.car.ToString()) {
				child.renderer.enabled = true; // show only the selected one
				if (!Car.isAvailable(currentConfig)) {
					// A brand with enum value 1 uses ghostMaterials[0].
					child.renderer.material = ghostMaterials[(int)System.Enum.Parse(typeof(CarBrand),child.name) - 1];
				} else if (Car.isLocked(currentConfig)) {
					child.renderer.material = ghostMaterials[(int)System.Enum.Parse(typeof(CarBrand),child.name) - 1];
				}
			} else {
				child.renderer.enabled = false; 
			}
		}
		
		foreach (Transform plateChild in transform.FindChild("CarPlates")) {
			// Plates are matched by "Plate" followed by the brand name.
			plateChild.renderer.enabled = plateChild.name == ("Plate" + currentConfig.car.ToString());
		}
	}
	
	public void ShowCarProperties() {
		bool locked = Car.isLocked(currentConfig);
		bool unavailable = !Car.isAvailable(currentConfig);
		
		// Menus without a CarProperties child skip the texts.
		if (transform.FindChild("CarProperties")) {
			foreach (Transform child in transform.FindChild("CarProperties")) {
				TextMesh tm = (child.GetComponent(typeof(TextMesh)) as TextMesh);
				switch(child.name) {
					case "PropMassText":
						tm.text = "Mass: " + Car.getMassProperty(currentConfig.car);
						// Each stat is written first and then blanked whenever the car can't be
						// used.
						if (locked || unavailable) { tm.text = string.Empty; }
						break;
					case "PropPowerText":
						tm.text = "Power: " + Car.getPowerProperty(currentConfig.car);
						if (locked || unavailable) { tm.text = string.Empty; }
						break;
					case "PropGripText":
						tm.text = "Grip: " + Car.getGripProperty(currentConfig.car);
						if (locked || unavailable) { tm.text = string.Empty; }
						break;
					case "PropTopSpeedText":
						tm.text = "Top speed: " + Car.getTopSpeedProperty(currentConfig.car);
						if (locked || unavailable) { tm.text = string.Empty; }
						break;
					case "UnaccessibleText":
						// The combined case is tested before the single ones, so a car that is
						// both locked and unavailable gets the purchase-and-win message.
						if (!(locked || unavailable)) {
							tm.text = string.Empty;
						} else if (locked && unavailable) {
							tm.text = "This car is not available. Purchase\nthe full game and win\nthe Tournament to get it.";
						} else if (locked) {
							tm.text = "This car is currently locked.\nWin the Tournament to unlock it.";
						} else if (unavailable) {
							tm.text = "This car is not available.\nPurchase the full game to get it.";
						}
						break;
					default:
						break;
				}
			}
		}
	}
}
