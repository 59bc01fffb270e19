/*
 * Opens the purchase address held in CurrentConfig.BUY_URL when the action runs.
 */
using UnityEngine;

public class BuyFullGameAction : ClickableGenericAction {

	override public void ExecuteAction() {
		Application.OpenURL(CurrentConfig.BUY_URL);
	}
}
