/*
 * Scrolls a column of credit texts upward, fading each one in through a band below the visible
 * area and out through a band above it. OnEnable resets the position, makes every child
 * transparent and turns the colliders off. Update then moves the column at 2 units per second
 * until lastCredit reaches y 6.
 */
using UnityEngine;

public class CreditsScroll : MonoBehaviour {
	
	private const float FADE_MARGIN = 2f;
	private const float UPPER_BOUND = 8f;
	private const float LOWER_BOUND = -4f;
	
	public Transform lastCredit;
	
	private static Color TRANSPARENT = new Color(0,0,0,0);
	
	private Color textColor;
	private Vector3 origPos;
	
	private void Awake() {
		origPos = transform.position;
		// Index 1 skips the root's own Transform, which GetComponentsInChildren returns first, so
		// this takes the first child's colour.
		textColor = (transform.GetComponentsInChildren(typeof(Transform))[1] as Transform).renderer.material.color;
	}
	
	private void OnEnable() {
		transform.position = origPos;
		foreach (Transform child in transform) {
			
			child.renderer.material.color = TRANSPARENT;
			
			BoxCollider collider = (child.GetComponent(typeof(BoxCollider)) as BoxCollider);
			if (collider) {
				collider.enabled = false;
			}
		}
	}
	
	private void Update() {
		if (lastCredit.position.y < (UPPER_BOUND - 2)) {
			transform.Translate(0f, 2f * Time.deltaTime, 0);
			foreach (Transform child in transform) {
				if ((child.position.y > LOWER_BOUND - FADE_MARGIN && child.position.y < LOWER_BOUND)
					|| (child.position.y > UPPER_BOUND && child.position.y < UPPER_BOUND + FADE_MARGIN)) {
						
					// In each band only one of the two values is positive. At y=-5, ratioUp is 1
					// and alpha is 1-1/2 = 0.5, rising toward 1 near -4. At y=9, ratioDown is 1,
					// also giving 0.5, and alpha falls toward 0 near 10.
					float ratioDown = child.position.y - UPPER_BOUND;
					float ratioUp = (LOWER_BOUND) - child.position.y;
					float maxRatio = Mathf.Max(ratioDown, ratioUp);
					
					child.renderer.material.color = new Color(textColor.r,textColor.g,textColor.b,1-(maxRatio/FADE_MARGIN));
					
					// Colliders switch on in the lower band and then stay on, since only OnEnable
					// turns them off here.
					if (child.position.y < LOWER_BOUND) {
						BoxCollider collider = (child.GetComponent(typeof(BoxCollider)) as BoxCollider);
						if (collider) {
							collider.enabled = true;
						}
					}
				}
			}
		}
	}
}
