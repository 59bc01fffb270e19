/*
 * Handles hardware keys on a menu screen every frame, unless a menu action is already running.
 */
using UnityEngine;

public class MenuBackground : GenericAction {
	
	private void Update() {
		HandleKeys();
	}
	
	public void HandleKeys() {
		if (!currentConfig.executingMenuAction) {
			if (Input.GetKeyDown(KeyCode.Menu)) {
				Application.LoadLevel(0);
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				GameObject returnAction = GameObject.FindGameObjectWithTag("menu_return");
				if (returnAction != null) {
					// Set before the action runs, so HandleKeys ignores keys for as long as the
					// flag stays set.
					currentConfig.executingMenuAction = true;
					(returnAction.GetComponent(typeof(MenuShiftAction)) as MenuShiftAction).ExecuteAction();
				} else if (GameObject.Find("ButtonOff") != null) {
					Application.Quit();
				}
			}
		}
	}
}
