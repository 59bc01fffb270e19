/*
 * Base for buttons that start a race. Each subclass sets up the game mode and then calls
 * LoadCurrentGame, and its PostShiftAction loads the level after the menu slide.
 */
using UnityEngine;
using System.Xml.Serialization;

public abstract class RunGameGenericAction : MenuShiftAction
{
    public void LoadCurrentGame()
    {
        // Player preferences are written to disk before the slide and the level load.
        PlayerPrefs.Save();
        StartShifting(transform.root, targetMenu, mode);
    }
}
