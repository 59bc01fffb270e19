/*
 * Creates two non-looping AudioSources at volume 0.2, one for menu clicks and one for menu shifts,
 * whenever the object is enabled. It publishes them through static fields so menu actions can play
 * them without holding a reference.
 */
using UnityEngine;

public class GlobalMenuAudio : MonoBehaviour
{
    public AudioClip clickClip;
    public AudioClip shiftClip;

    /// <summary>
    /// Static and assigned only in OnEnable, so they are null until an instance is enabled. Each
    /// later enable adds new sources and points these fields at the newest ones.
    /// </summary>
    public static AudioSource clickAudio;
    public static AudioSource shiftAudio;

	void OnEnable ()
    {
        Debug.Log("GMAudio: setting up audio sources for clicks");
        clickAudio = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        clickAudio.loop = false;
        clickAudio.playOnAwake = false;
        clickAudio.clip = clickClip;
        clickAudio.volume = 0.2f;
        clickAudio.pitch = 1.0f;
        
        shiftAudio = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        shiftAudio.loop = false;
        shiftAudio.playOnAwake = false;
        shiftAudio.clip = shiftClip;
        shiftAudio.volume = 0.2f;
        shiftAudio.pitch = 1.0f;
    }
}
