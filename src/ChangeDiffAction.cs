/*
 * Toggles the difficulty, then shows its name and a matching explanation. Start fills both texts
 * from currentConfig.
 */
using UnityEngine;

public class ChangeDiffAction : ClickableGenericAction {
	
	public TextMesh diffDisplay;
	public TextMesh diffExplanation;
	
	private void Start() {
		base.Start();
		diffDisplay.text = currentConfig.difficulty.ToString();	
		SetExplanationText();
	}
	
	public override void ExecuteAction() {	
		// Adding one and taking the result modulo 2 alternates the underlying value between 0 and
		// 1.
		currentConfig.difficulty = (Difficulty) (((int)currentConfig.difficulty + 1) % 2);
		
		diffDisplay.text = currentConfig.difficulty.ToString();
		SetExplanationText();
	}
	
	private void SetExplanationText() {
		if (currentConfig.difficulty == Difficulty.Easy)
			diffExplanation.text = "No obstacles. Repositioning.";
		else
			diffExplanation.text = "Obstacles. No repositioning.";
	}
}
