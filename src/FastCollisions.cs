/*
 * Keeps a fast rigidbody from passing through colliders on layer 9. If one physics step moves it
 * farther than its smallest bounding-box half-size, it casts a ray along that move and, on a hit,
 * puts the body back just short of the hit point. It disables itself in Awake and again after each
 * correction, so it only runs while something else has it enabled.
 */
using UnityEngine;

public class FastCollisions : MonoBehaviour {
	
	private float partialExtent;
	private float sqrMinimumExtent;
	private Vector3 previousPosition;
	private const float SKIN_WIDTH = 0.1f;
	
	const int COLL_LAYER_MASK = 1<<9;
	
	/// <summary>
	/// Extents are half-sizes. With extents 0.5, 1 and 2 the threshold is 0.5 (squared 0.25), and
	/// the pull-back distance is 0.45.
	/// </summary>
	void Awake () {
		float minimumExtent = Mathf.Min(
			Mathf.Min(collider.bounds.extents.x,collider.bounds.extents.y),collider.bounds.extents.z);
		partialExtent = minimumExtent * .9f;
		sqrMinimumExtent = minimumExtent * minimumExtent;
		enabled = false;
	}
	
	void OnEnable () {
	    previousPosition = rigidbody.position;
	}
	
	/*** If the object were to change by more than the minimum extent, we know that something
	 *   went wrong. 
	 * ***/
	void FixedUpdate () {
		
		Vector3 movementThisPhysicsUpdate = rigidbody.position - previousPosition;
		float movementSqrMagnitude = movementThisPhysicsUpdate.sqrMagnitude;
		
		if (movementSqrMagnitude > sqrMinimumExtent) {
			float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude);
			RaycastHit hitInfo;
						
			if (Physics.Raycast(previousPosition, movementThisPhysicsUpdate, out hitInfo, movementMagnitude, COLL_LAYER_MASK)) {
				rigidbody.position = hitInfo.point - (movementThisPhysicsUpdate/movementMagnitude) * partialExtent;
				Debug.Log("[" + transform.name + "] FastCollisions: WE DID HIT SOMETHING!!!");
				enabled = false;
			}
		}
		
		previousPosition = rigidbody.position;
	}
}
