/*
 * Plays a looping engine sound whose pitch rises with the rigidbody's speed, between a low and a
 * high pitch chosen per car brand.
 */
using UnityEngine;

public class EngineSound : MonoBehaviour
{
	public AudioClip F;
	
	[HideInInspector]
	public AudioSource FAudio;

	private float idlePitch = 0.7f;

	private float highPitch = 1.5f;
	
	private AudioSource AddEngineSound(AudioClip clip){
		AudioSource newAudio = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		newAudio.loop = true;
		newAudio.playOnAwake = true;
		newAudio.clip = clip;
		newAudio.volume = 1.0f;
		newAudio.pitch = idlePitch;
		return newAudio;
	}

	private void Awake() {
		FAudio = AddEngineSound(F);
	}
	
	/// <summary>
	/// Only changes the pitch range; the audible pitch follows on the next Update.
	/// </summary>
	public void SetEngineSound(CarBrand brand) {
		switch (brand) {
		case CarBrand.Pickup:
			idlePitch = 0.5f;
			highPitch = 1.3f;
			break;
		case CarBrand.Bun:
			idlePitch = 0.3f;
			highPitch = 1.1f;
			break;
		case CarBrand.Interceptor:
			idlePitch = 0.9f;
			highPitch = 1.95f;
			break;
		default:
			idlePitch = 0.7f;
			highPitch = 1.85f;
			break;
		}
	}
	
	private void Update() {
		// Mathf.Lerp clamps its factor, so at 14 units per second or more the pitch stays at
		// highPitch. At 7 units per second the default range gives 0.7 + 0.5 × 1.15 = 1.275.
		float speed = Mathf.Abs(rigidbody.velocity.magnitude / 14f);
		float fPitch = Mathf.Lerp(idlePitch, highPitch, speed);
			
		FAudio.pitch = fPitch;
	}

}
