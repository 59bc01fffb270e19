/*
 * Applies the configured volumes when a level starts. The effects volume goes to the global
 * AudioListener, and the music volume goes to this object's own AudioSource, if it has one.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LevelMusic : MonoBehaviour
{
    public void SetupLevelMusic(CurrentConfig currentConfig)
    {
        AudioListener.volume = currentConfig.fxVolume;
        if (transform.audio != null)
        {
            // This source ignores the listener volume, so the music volume is set apart from the
            // global effects volume.
            transform.audio.ignoreListenerVolume = true;
            transform.audio.volume = currentConfig.musicVolume;
        }

    }

    public LevelMusic() {}
}
