/*
 * Button that starts a time trial against a downloaded ghost. It disables itself and every mesh
 * collider in its menu while it asks whether a ghost exists for the current track and car. With no
 * ghost it shows an alert and turns the controls back on. With a ghost it slides out and loads the
 * track with ofGhost set. On enable it greys itself out and disables its collider when offline.
 */
using UnityEngine;
using System.Xml.Serialization;

public class StartOFTrialAction : RunGameGenericAction
{
    private static Color orginalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public override void PostShiftAction()
    { 
        currentConfig.ofGhost = true;
        if (CurrentConfig.BUILD_TYPE == BuildType.Free)
            AdvertiseController.HideAd();
        Application.LoadLevel(TrackScript.getTrackName(currentConfig.track));
    }

    public override void ExecuteAction()
    {
        OpenFeintController.ShowDownloadAlert();
        // This button and every mesh collider in the menu, inactive ones included, are disabled
        // during the check so nothing else can be clicked.
        renderer.material.color = Color.gray;
        collider.enabled = false;
        Component[] meshColliders = transform.root.GetComponentsInChildren(typeof(MeshCollider), true);
        for (int i = 0; i < meshColliders.Length; ++i)
        {
            meshColliders[i].collider.enabled = false;
        }
        currentConfig.gameMode = GameMode.TimeTrial;

        // Checked for the selected track and car pair.
        bool hasGhost = OpenFeintController.HasGhost(currentConfig.track, currentConfig.car);

        if (!hasGhost)
        {
            OpenFeintController.CloseDownloadAlert();
            OpenFeintController.ShowNoGhostAlert();
            // On failure, the exact state disabled above is restored.
            renderer.material.color = orginalColor;
            collider.enabled = true;
            for (int i = 0; i < meshColliders.Length; ++i)
            {
                meshColliders[i].collider.enabled = true;
            }
            
        }
        else
        {
            OpenFeintController.CloseDownloadAlert();
            LoadCurrentGame();
        }

    }

    public void OnEnable()
    {
        Debug.Log("Material color is " + renderer.material.color);
        // Reapplied every time the menu shows, so the button follows the current online state.
        if (!OpenFeintController.IsOnline())
        {
            renderer.material.color = Color.gray;
            collider.enabled = false;
        }
        else
        {
            renderer.material.color = orginalColor;
            collider.enabled = true;
        }
    }
}
