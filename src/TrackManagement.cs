/*
 * Track panel of the menu. On each enable it sets up the buttons and shows only the thumbnail of
 * the selected track. It also fills the record line, which shows one of four states: locked, full
 * version only, best time, or not recorded.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TrackManagement : ContentManagement
{
    private TextMesh recordDisplay;

    // Use this for initialization
    void OnEnable()
    {
        Start();
        SetupButtons();
        // Needs a child named RecordDisplay with a TextMesh.
        recordDisplay = transform.FindChild("RecordDisplay").GetComponent(typeof(TextMesh)) as TextMesh;
        ShowCorrectTrack();
        ShowTrackRecordDisplay();
        ShowCorrectButtons();
    }
    
    // Shows only the track thumb of the track type, nex to TRACK
    public void ShowCorrectTrack()
    {
        foreach (Transform child in transform.FindChild("TrackThumbs"))
        {
            // Thumbnails follow the naming pattern "Track" + track name + "Thumb"; all other
            // children are hidden.
            if (child.name == "Track" + currentConfig.track + "Thumb")
            {
                child.renderer.enabled = true;
            }
            else
            {
                child.renderer.enabled = false;
            }
        }
    }
    
    // Sets the record display next to TRACK
    public void ShowTrackRecordDisplay()
    {
        bool isLocked = TrackScript.isLocked(currentConfig);
        // Holds the negation of TrackScript.isAvailable, so it is true when the track is not
        // available.
        bool isAvailable = !TrackScript.isAvailable(currentConfig);
        
        // "Locked" only shows for a locked track that TrackScript reports as available; an
        // unavailable track shows the full-version text instead.
        if (isLocked && !isAvailable)
        {
            recordDisplay.text = "Locked";
        }
        else if (isAvailable)
        {
            recordDisplay.text = "Only in full version";
        }
        else if (currentConfig.HasGhost())
        {
            // Same minutes:seconds format as RecordDisplay, for example 125.5 reads "2:05.50".
            recordDisplay.text = "Best time: " + string.Format("{00}:{1:00.00}", (int)(currentConfig.LoadTopTime() / 60), currentConfig.LoadTopTime() % 60);
        }
        else
        {
            recordDisplay.text = "Not recorded";
        }
    }
}
