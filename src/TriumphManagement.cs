/*
 * Triumph screen handling. On each enable it plays the triumph sound and shows the
 * unlocked-content message only the first time after a first tournament win, clearing that flag so
 * the message does not show again.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TriumphManagement : GenericAction
{
    public TextMesh unlockedContentInfo;
    public AudioSource triumphAudio;

    void OnEnable()
    {
        // Start is called by hand so the base setup has run before currentConfig is read.
        Start();

        if (currentConfig.achievements.firstTourTriumph)
        {
            Debug.Log("Tell the player about the unlocked content!");
            // Cleared in memory only; this code does not save it.
            currentConfig.achievements.firstTourTriumph = false;
            unlockedContentInfo.renderer.enabled = true;
        }
        else
        {
            unlockedContentInfo.renderer.enabled = false;
        }
        triumphAudio.Play();
    }
}
