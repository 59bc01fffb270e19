using UnityEngine;
using System.Xml.Serialization;

public class ShowTrackThumb : ContentManagement
{
    // Use this for initialization
    void OnEnable()
    {
        Start();
        ShowCorrectTrack();
    }
    
    // Shows only the track thumb of the track, nex to STARTQUICKRACE
    public void ShowCorrectTrack()
    {
        foreach (Transform child in transform.FindChild("BigTrackThumbs"))
        {
            if (child.name == currentConfig.track + "BigThumb")
            {
                child.renderer.enabled = true;
            }
            else
            {
                child.renderer.enabled = false;
            }
        }
    }
}
