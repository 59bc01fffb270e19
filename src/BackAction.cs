/*
 * Rotates the menu back to its zero-angle orientation, moving left.
 */
using UnityEngine;

public class BackAction : MenuChangeGenericAction
{
    public override void ExecuteAction()
    {
        target = Quaternion.AngleAxis(0, Vector3.up);
        change = true;
        mode = MenuChangeMode.Left;
    }
}
