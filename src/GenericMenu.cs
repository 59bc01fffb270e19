/*
 * Attaches the component named in actionName at start, and reloads scene 0 while the Menu key is
 * held.
 */
using UnityEngine;

public class GenericMenu : MonoBehaviour {
	
	public string actionName;
	
	private void Start() {
		transform.gameObject.AddComponent(actionName);
	}
	
	private void FixedUpdate() {
		if (Input.GetKey(KeyCode.Menu)) {
			Application.LoadLevel(0);
		}
	}
}
