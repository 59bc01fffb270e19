/*
 * Lets the player set music and effects volume by tapping two horizontal bars. A tap that starts
 * on a bar's collider becomes a ratio from 0 to 1, which is applied to the audio output, stored in
 * currentConfig and redrawn by SetToRatio, which stretches the bar mesh. Start must run
 * GenericAction.Start first so the saved volumes can be read.
 */
using UnityEngine;

public class AudioManagement : GenericAction {
	
	/// <summary>
	/// Ratios below this snap to 0, so a tap near a bar's right end mutes it fully.
	/// </summary>
	private const float OFF_MARGIN = 0.08f;
	
	private Transform musicVolumeBar;
	private Transform fxVolumeBar;
	
	private BoxCollider musicCollider;
	private BoxCollider fxCollider;
	
	private void Start() {
		// Loads currentConfig, which the two SetToRatio calls below read the stored volumes from.
		base.Start();
		
		musicVolumeBar = transform.FindChild("MusicVolumeBar");
		musicCollider = (transform.FindChild("MusicVolumeCollider").GetComponent(typeof(BoxCollider)) as BoxCollider);
		fxVolumeBar = transform.FindChild("FXVolumeBar");
		fxCollider = (transform.FindChild("FXVolumeCollider").GetComponent(typeof(BoxCollider)) as BoxCollider);
		
		SetToRatio(musicVolumeBar, musicCollider, currentConfig.musicVolume);
		SetToRatio(fxVolumeBar, fxCollider, currentConfig.fxVolume);
	}
	
	private void Update() {
		bool fire = false;	
		bool oneTap = false;
		Vector3 tapPos = Vector3.zero;		
		
		// Only the first touch counts, and only the frame in which it begins sets fire, so a held
		// finger does not drag the volume.
		if (Input.touches.Length > 0) {
			Touch t = Input.touches[0];
			if (t.phase == TouchPhase.Began) {
				tapPos = t.position;
				fire = true;
			} else if (t.phase == TouchPhase.Ended) {
				oneTap = true;	
			}		
		}		
		
		RaycastHit hit;
		if (fire && musicCollider.Raycast(Camera.main.ScreenPointToRay(tapPos), out hit, float.PositiveInfinity)) {
			float right = musicCollider.bounds.max.x;
			// The ratio grows leftward from the collider's right edge: for bounds x from -2 to 2,
			// a hit at x=0 gives (2-0)/4 = 0.5, and a hit at 1.8 gives 0.05, which the margin
			// turns into 0.
			float ratio = (right - hit.point.x) / musicCollider.bounds.size.x;
			if (ratio < OFF_MARGIN)
				ratio = 0;
			Camera.main.audio.volume = ratio;
			currentConfig.musicVolume = ratio;
			SetToRatio(musicVolumeBar, musicCollider, ratio);
		} else if (fire && fxCollider.Raycast(Camera.main.ScreenPointToRay(tapPos), out hit, float.PositiveInfinity)) {
			float right = fxCollider.bounds.max.x;
			float ratio = (right - hit.point.x) / fxCollider.bounds.size.x;
			if (ratio < OFF_MARGIN)
				ratio = 0;
			AudioListener.volume = ratio;
			currentConfig.fxVolume= ratio;
			SetToRatio(fxVolumeBar, fxCollider, ratio);
			// Plays this object's own audio at the new listener volume.
			transform.audio.Play();
		}
	}
	
	/// <summary>
	/// Vertices 0 and 2 stay fixed, and vertices 1 and 3 move to vertex 0's x minus the width. The
	/// width is the collider's world width times the ratio, divided by the bar's x scale to give
	/// mesh units.
	/// </summary>
	private void SetToRatio(Transform bar, BoxCollider col, float ratio) {
		MeshFilter mf = bar.GetComponent(typeof(MeshFilter)) as MeshFilter;
		float width = col.bounds.size.x * ratio / bar.localScale.x;
		Vector3[] newVertices = mf.mesh.vertices;
		newVertices[1].x = newVertices[0].x - width;
		newVertices[3].x = newVertices[0].x - width;	
		mf.mesh.vertices = newVertices;
		mf.mesh.RecalculateBounds();
			
		Vector2[] newUVs = mf.mesh.uv;
		// Maps the ratio onto u from 0.4 to 1.0, so ratio 0.5 gives 0.7 and the texture stretches
		// with the bar.
		newUVs[1].x = 0.4f + 0.6f * ratio;
		newUVs[3].x = 0.4f + 0.6f * ratio;
		mf.mesh.uv = newUVs;			
	}
}
