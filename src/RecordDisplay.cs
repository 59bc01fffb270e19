/*
 * Shows the best time each frame for the current selection as minutes:seconds, or "Not recorded"
 * when no ghost exists.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RecordDisplay : GenericAction
{
    private TextMesh recDisplay;

    void Start()
    {
        base.Start();
        recDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
    }

    void Update()
    {
        if (currentConfig.HasGhost())
        {
            // "{00}" is just argument 0 with no format. The seconds use two integer and two
            // decimal digits, so 125.5 seconds reads "2:05.50".
            recDisplay.text = "Best time: " + string.Format("{00}:{1:00.00}", (int)(currentConfig.LoadTopTime() / 60), currentConfig.LoadTopTime() % 60);
        }
        else
        {
            recDisplay.text = "Not recorded";
        }
    }
}
