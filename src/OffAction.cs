/*
 * Menu button that quits the application.
 */
using UnityEngine;
using System.Xml.Serialization;

public class OffAction : ClickableGenericAction
{
    public override void ExecuteAction()
    {
        Application.Quit();
   }
}
