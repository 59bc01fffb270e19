/*
 * Shows the selected track's enum name, refreshed every frame so it follows TrackAction.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TrackDisplay : GenericAction
{
    private TextMesh trackDisplay;

    void Start()
    {
        base.Start();
        trackDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
        trackDisplay.text = currentConfig.track.ToString();
    }

    void Update()
    {
        trackDisplay.text = currentConfig.track.ToString();
    }
}
