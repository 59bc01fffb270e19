/*
 * Shows the driver's name in the driver's color, just above and to the right of the car, placed
 * again every frame from the car's viewport position. A background box is sized around the text in
 * screen pixels, and both are hidden when MainHud.NO_HUD is set.
 */
using UnityEngine;

[RequireComponent (typeof (Transform))]
public class CarLabelScript : MonoBehaviour {
	private Camera mainCamera;
	public GUIText label;
	public GUITexture background;

	private Rect backgroundArea;
	private Vector3 carPos, viewportOffset = new Vector3(0.01f, 0.06f, 0.0f);	

	private void Start () {
		CarScript carScript = (CarScript) transform.GetComponent(typeof(CarScript));
		label.material.color = carScript.driver.color;
		label.text = carScript.driver.name;
		if (MainHud.NO_HUD) label.enabled = false;
		
		// background
		background.transform.localScale = new Vector3(0.001f, 0.001f, 1.0f);
		background.transform.position = Vector3.zero;
		background.transform.rotation = Quaternion.identity;
		if (MainHud.NO_HUD) background.enabled = false;
							
		mainCamera = Camera.main;		
	}
	
	public void DisableLabels () {
		label.enabled = false;
		background.enabled = false;
		enabled = false;	
	}
	
	private void LateUpdate () { // just followuse the car for now
       	carPos = mainCamera.WorldToViewportPoint(transform.rigidbody.position) + viewportOffset;
		AdjustLabel();	
	}
	
	private void AdjustLabel () {
		label.transform.position = carPos;
		Rect labelArea = label.GetScreenRect();
		
		// calc stuff
		backgroundArea.x = (Screen.width * carPos.x) - 6.0f;
		backgroundArea.y = (Screen.height * carPos.y) + 4.0f;
		
		backgroundArea.width = (labelArea.width) + 14.0f;
		backgroundArea.height = (-labelArea.height - 8.0f);

		background.pixelInset = backgroundArea;
		background.transform.position = Vector3.zero;
		background.transform.rotation = Quaternion.identity;
	}
}
