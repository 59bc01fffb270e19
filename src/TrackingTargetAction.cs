/*
 * Menu button that toggles whether the tracked target is the player or the AI.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TrackingTargetAction : ClickableGenericAction
{
    public override void ExecuteAction()
    {
        currentConfig.trackingPlayer = !currentConfig.trackingPlayer;
    }
}
