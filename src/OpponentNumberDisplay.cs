/*
 * Shows the stored opponent count plus one, refreshed every frame so it follows
 * OpponentNumberAction.
 */
using UnityEngine;
using System.Xml.Serialization;

public class OpponentNumberDisplay : GenericAction
{
    private TextMesh oppNoDisplay;

    void Start()
    {
        base.Start();
        oppNoDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
        // Sets the text at once so it is right before the first Update.
        oppNoDisplay.text = (currentConfig.opponentsNumber + 1).ToString();
    }

    void Update()
    {
        oppNoDisplay.text = (currentConfig.opponentsNumber + 1).ToString();
    }
}
