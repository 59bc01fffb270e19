/*
 * Tournament button that starts the next phase. It plays the menu slide, then loads the track for
 * the tournament's current phase. Start hides the button and disables its collider when there is
 * no next phase to play.
 */
using UnityEngine;
using System.Xml.Serialization;

public class NextPhaseAction : RunGameGenericAction
{
    public override void PostShiftAction()
    {
        // In the Free build the ad is hidden before the level loads.
        if (CurrentConfig.BUILD_TYPE == BuildType.Free)
            AdvertiseController.HideAd();
        // The track is chosen by the tournament's current phase, not by the track picked in the
        // menu.
        Application.LoadLevel(TrackScript.getTrackName(Tournament.TOUR_TRACKS[currentConfig.tournament.phase]));
    }

    void Start()
    {
        base.Start();
        // Hidden when no tournament exists, when all PHASES are done, or when the player has not
        // qualified. The phase check runs before the indexing in PostShiftAction could ever
        // happen.
        if (currentConfig.tournament == null || currentConfig.tournament.phase == Tournament.PHASES || !currentConfig.tournament.PlayerQualified())
        {
            renderer.enabled = false;
            (transform.GetComponent(typeof(MeshCollider)) as Collider).enabled = false;
        }
    }

    public override void ExecuteAction()
    {
        currentConfig.gameMode = GameMode.Tournament;
        LoadCurrentGame();
    }
}
