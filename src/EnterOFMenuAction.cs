/*
 * Starts OpenFeintController initialisation, then polls every half second, beginning after one
 * second. It shifts to targetMenu as soon as initialisation or a login is reported.
 */
using UnityEngine;

public class EnterOFMenuAction : MenuShiftAction {
	
	private int callCounter;
	
	override public void ExecuteAction() {
		OpenFeintController.InitOF();
		Debug.Log("MM: running OF init code");
		
		callCounter = 0;
		
		InvokeRepeating("CheckOFStatus", 1.0f, .5f);
	}
	
	public void CheckOFStatus() {
		
		bool init = OpenFeintController.IsOFInitialized();
		bool user = OpenFeintController.IsUserLoggedInOF();
		
		Debug.Log("OpenFeint: "+callCounter+" OF initialized: "+init+", user logged in OF: "+user);
		if (init || user) {
			StartShifting(transform.root, targetMenu, mode);
			CancelInvoke("CheckOFStatus");
		}
		callCounter ++;
		// Gives up after 21 checks, the last about 11 seconds in; each ExecuteAction resets the
		// counter.
		if (callCounter > 20) {
			CancelInvoke("CheckOFStatus");
		}
	}
}
