/*
 * Menu button that opens the URL set in the inspector.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class OpenUrlAction : ClickableGenericAction
{
    public String url;

    public override void ExecuteAction()
    {
        Application.OpenURL(url);
    }
}
