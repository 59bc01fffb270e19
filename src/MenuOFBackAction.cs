/*
 * After the shift back, asks currentConfig to fetch the player's OF user name.
 */
using UnityEngine;

public class MenuOFBackAction : MenuShiftAction {
	override public void PostShiftAction() {
		Debug.Log ("MenuOFBackAction - PostShiftAction()");
		currentConfig.getOFUserName();
	}
}
