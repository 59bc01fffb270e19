using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Button that starts a new tournament. It replaces any saved tournament with a fresh one, then
/// loads the track of that tournament's current phase after the menu slide.
/// </summary>
public class StartTournamentAction : RunGameGenericAction
{
    public override void PostShiftAction()
    {
        if (CurrentConfig.BUILD_TYPE == BuildType.Free)
            AdvertiseController.HideAd();
        Application.LoadLevel(TrackScript.getTrackName(Tournament.TOUR_TRACKS[currentConfig.tournament.phase]));
    }

    public override void ExecuteAction()
    {
        currentConfig.gameMode = GameMode.Tournament;
        // Any tournament in progress is discarded.
        currentConfig.tournament = new Tournament(currentConfig);

        LoadCurrentGame();
    }
}
