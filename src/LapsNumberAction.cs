/*
 * Steps currentConfig.lapsNumber through 1..MAX_LAPS_NUMBER, wrapping at both ends.
 */
using UnityEngine;

public class LapsNumberAction : ClickableGenericAction {
	
	public bool fwd = true;
	
	override public void ExecuteAction() {
		if (fwd) {
			// With a maximum of 5, 5 becomes 1; going backward, 1 drops to 0 and is then set to 5.
			currentConfig.lapsNumber = (currentConfig.lapsNumber % CurrentConfig.MAX_LAPS_NUMBER) + 1;
		} else {
			currentConfig.lapsNumber--;
			if (currentConfig.lapsNumber == 0)
				currentConfig.lapsNumber = CurrentConfig.MAX_LAPS_NUMBER;
		}
	}	
}
