/*
 * Menu button that steps the opponent count up or down, wrapping within 1 to MAX_OPP_NUMBER.
 */
using UnityEngine;
using System.Xml.Serialization;

public class OpponentNumberAction : ClickableGenericAction
{
    public bool fwd = true;

    public override void ExecuteAction()
    {
        if (fwd)
        {
            // Moving forward from MAX_OPP_NUMBER wraps to 1; any lower value just goes up by one.
            currentConfig.opponentsNumber = (currentConfig.opponentsNumber % CurrentConfig.MAX_OPP_NUMBER) + 1;
        }
        else
        {
            // Moving back from 1 reaches 0, which is then replaced by MAX_OPP_NUMBER.
            currentConfig.opponentsNumber--;

            if (currentConfig.opponentsNumber == 0)
                currentConfig.opponentsNumber = CurrentConfig.MAX_OPP_NUMBER;
        }
    }
}
