/*
 * Each frame, labels the record line with the selected car and track names.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RecordLabelDisplay : GenericAction
{
    private TextMesh recLabelDisplay;

    void Start()
    {
        base.Start();
        recLabelDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
    }

    void Update()
    {
        recLabelDisplay.text = "Best time with " + currentConfig.car + " on " + currentConfig.track;
    }
}
