/*
 * Centres the mesh horizontally on its origin at start by shifting every vertex by minus the
 * bounds centre x, then spins it about its forward axis at 20 degrees per second.
 */
using UnityEngine;

public class CarPresentation : MonoBehaviour {
	
	private void Start() {
		MeshFilter mf = transform.GetComponent(typeof(MeshFilter)) as MeshFilter;
		Mesh mesh = mf.mesh;
		Bounds bounds = mesh.bounds;
		
		// With a bounds centre x of 0.3, every vertex moves by -0.3; y and z are left alone.
		Vector3 translation = new Vector3((-1.0f * bounds.center).x, 0, 0);
		
		Vector3[] newVerts = mesh.vertices;
		for (int i = 0; i < newVerts.Length; i++) {
			newVerts[i] = newVerts[i] + translation;
		}
		
		mf.mesh.vertices = newVerts;
	}
	
	private void Update() {
		transform.Rotate(Vector3.forward, 20 * Time.deltaTime );
	}
}
