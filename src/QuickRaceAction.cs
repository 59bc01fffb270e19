/*
 * Menu button that starts a left menu change toward a -90 degree turn about the up axis.
 */
using UnityEngine;
using System.Xml.Serialization;

public class QuickRaceAction : MenuChangeGenericAction
{
    public override void ExecuteAction()
    {
        mode = MenuChangeMode.Left;
        target = Quaternion.AngleAxis(-90, Vector3.up);
        change = true;
    }
}
