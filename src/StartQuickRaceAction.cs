/*
 * Button that starts a quick race: it sets the mode, slides the menu, then loads the selected
 * track, hiding the ad first in the Free build.
 */
using UnityEngine;
using System.Xml.Serialization;

public class StartQuickRaceAction : RunGameGenericAction
{
    public override void PostShiftAction()
    {
        if (CurrentConfig.BUILD_TYPE == BuildType.Free)
            AdvertiseController.HideAd();
        Application.LoadLevel(TrackScript.getTrackName(currentConfig.track));
    }

    public override void ExecuteAction()
    {
        currentConfig.gameMode = GameMode.QuickRace;
        LoadCurrentGame();
    }
}
