using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Menu button that starts a left menu change toward a 90 degree turn about the left axis.
/// </summary>
public class TournamentAction : MenuChangeGenericAction
{
    public override void ExecuteAction()
    {
        mode = MenuChangeMode.Left;
        target = Quaternion.AngleAxis(90, Vector3.left);
        change = true;
    }
}
