using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Button that starts a time trial without a ghost: it sets the TimeTrial mode and clears ofGhost
/// before loading the selected track.
/// </summary>
public class StartTimeTrialAction : RunGameGenericAction
{
    public override void PostShiftAction()
    { 
        // Cleared here because StartOFTrialAction sets it for ghost runs.
        currentConfig.ofGhost = false;
        if (CurrentConfig.BUILD_TYPE == BuildType.Free)
            AdvertiseController.HideAd();
        Application.LoadLevel(TrackScript.getTrackName(currentConfig.track));
    }

    public override void ExecuteAction()
    {
        currentConfig.gameMode = GameMode.TimeTrial;
        LoadCurrentGame();
    }
}
