/*
 * Hides the object by disabling its renderer, leaving the object itself active.
 */
using UnityEngine;

public class HideItHandler : MonoBehaviour {
	
	public void HideMe() {
		transform.renderer.enabled = false;
	}
}
