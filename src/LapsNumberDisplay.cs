/*
 * Shows currentConfig.lapsNumber in this object's TextMesh.
 */
using UnityEngine;

public class LapsNumberDisplay : GenericAction {
	
	private TextMesh lapsNoDisplay;
	
	private void Start() {
		base.Start();
		lapsNoDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
		lapsNoDisplay.text = currentConfig.lapsNumber.ToString();
	}
	
	/// <summary>
	/// Refreshed every frame, so changes made by LapsNumberAction appear at once.
	/// </summary>
	private void Update() {
		lapsNoDisplay.text = currentConfig.lapsNumber.ToString();
	}
}
