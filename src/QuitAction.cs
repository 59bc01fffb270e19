/*
 * Menu button that resets achievements and the tournament, saves both reset states, and quits the
 * application.
 */
using UnityEngine;
using System.Xml.Serialization;

public class QuitAction : ClickableGenericAction
{
    public override void ExecuteAction()
    {
        // The fresh objects are saved before quitting, so the old achievements and tournament are
        // overwritten on disk.
        currentConfig.achievements = new Achievements(null);
        currentConfig.tournament = new Tournament(currentConfig);
        currentConfig.SaveAchievements();
        currentConfig.SaveTournament();
        Application.Quit();
    }
}
