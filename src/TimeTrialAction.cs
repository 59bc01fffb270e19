using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Menu button that starts a right menu change toward a 90 degree turn about the up axis.
/// </summary>
public class TimeTrialAction : MenuChangeGenericAction
{
    public override void ExecuteAction()
    {
        mode = MenuChangeMode.Right;
        target = Quaternion.AngleAxis(90, Vector3.up);
        change = true;
    }
}
