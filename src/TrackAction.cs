/*
 * Menu button that cycles the selected track through the Track enum, wrapping back to the first
 * value.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class TrackAction : ClickableGenericAction
{
    public override void ExecuteAction()
    {
        int numTracks = Enum.GetValues(typeof(Track)).Length;
        // Assumes Track values run 0 to n-1; for example with 3 tracks, value 2 wraps to 0.
        currentConfig.track = (Track)(((int)currentConfig.track + 1) % numTracks);
    }
}
