using UnityEngine;

public class BuyFullGameAction : ClickableGenericAction {

	override public void ExecuteAction() {
		Application.OpenURL("market://details?id=pl.brasavo.cardust.full");
	}
}
