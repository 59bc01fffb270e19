/*
 * Base for menu buttons that turn the main camera toward the target rotation.
 */
using UnityEngine;

public abstract class MenuChangeGenericAction : ClickableGenericAction {
	
	protected bool change;
	protected MenuChangeMode mode;
	protected Quaternion target;
	
	private void Update() {
		if (change) {
			// Each frame covers 6*deltaTime of the remaining turn, about 10% at 60 fps, so the
			// motion eases out. Unity's quaternion equality allows a tiny difference, which lets
			// the turn end.
			float step = 6f * Time.deltaTime;
			Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation, target, step);
			if (Camera.main.transform.rotation == target) {
				Debug.Log("Transition finished.");
				change = false;
			}
		} else {
			// The base Update runs only while no turn is under way.
			base.Update();
		}
	}
}
