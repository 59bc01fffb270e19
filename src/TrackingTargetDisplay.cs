/*
 * Shows "Player" or "AI" for the trackingPlayer setting, refreshed every frame so it follows
 * TrackingTargetAction.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TrackingTargetDisplay : GenericAction
{
    private TextMesh ttDisplay;

    void Start()
    {
        base.Start();
        ttDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
        ttDisplay.text = currentConfig.trackingPlayer ? "Player" : "AI";
    }

    void Update()
    {
        ttDisplay.text = currentConfig.trackingPlayer ? "Player" : "AI";
    }
}
