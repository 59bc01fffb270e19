/*
 * Hides the continue button and disables its collider when there is no saved tournament, the
 * tournament is in its final phase, or the player did not qualify. Otherwise a click resumes
 * tournament mode through the loading screen.
 */
using UnityEngine;

public class ContinueTournamentAction : ClickableGenericAction
{
    void Start()
    {
        base.Start();
        if (currentConfig.tournament==null || currentConfig.tournament.phase == Tournament.PHASES || !currentConfig.tournament.PlayerQualified())
        {
            transform.renderer.enabled = false;
            BoxCollider col = transform.GetComponent(typeof(BoxCollider)) as BoxCollider;
            col.enabled = false;
        }
    }

    public override void ExecuteAction()
    {
        currentConfig.gameMode = GameMode.Tournament;

        Debug.Log("CONTINUE TOURNAMENT");
        if (CurrentConfig.BUILD_TYPE == BuildType.Free)
        {
            AdvertiseController.HideAd();
        }

        Application.LoadLevel("loading_screen");
    }
}
