/*
 * Draws the skidmarks of every car as one mesh. AddSkidMark stores a mark in a ring of MAX_MARKS
 * slots, linked to the mark before it on the same strip (-1 starts a new strip), and returns its
 * slot for the next call. When the ring is full the oldest slot is reused and the strip that went
 * on from it starts anew there. LateUpdate rebuilds the mesh after new marks: one quad from each
 * linked mark to its predecessor, as wide as markWidth across the direction of travel, its alpha
 * the mark's intensity. Also holds the skid sounds that the cars pick from.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class SkidmarksScript : MonoBehaviour
{
	public const int MAX_MARKS = 512;
	public float markWidth = 0.3f;
	public float groundOffset = 0.02f;
	public AudioClip[] skidClips;

	private struct Mark
	{
		public Vector3 pos;
		public Vector3 left, right;
		public float intensity;
		public int lastIndex;
	}

	private Mark[] marks;
	private int markIndex = 0;
	private bool updated = false;
	private Mesh mesh;

	void Awake()
	{
		marks = new Mark[MAX_MARKS];
		for (int i = 0; i < MAX_MARKS; i++) {
			marks[i].lastIndex = -1;
		}
		mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
	}

	public int AddSkidMark(Vector3 pos, float intensity, int lastIndex)
	{
		int cur = markIndex;
		// the oldest mark goes: whatever was linked to it starts a strip now
		for (int i = 0; i < MAX_MARKS; i++) {
			if (marks[i].lastIndex == cur) {
				marks[i].lastIndex = -1;
			}
		}
		marks[cur].pos = pos + Vector3.up * groundOffset;
		marks[cur].intensity = Mathf.Clamp01(intensity);
		marks[cur].lastIndex = lastIndex;
		if (lastIndex != -1) {
			Vector3 side = Vector3.Cross(marks[cur].pos - marks[lastIndex].pos, Vector3.up).normalized * markWidth * 0.5f;
			marks[cur].left = marks[cur].pos + side;
			marks[cur].right = marks[cur].pos - side;
			if (marks[lastIndex].lastIndex == -1) {
				// the first mark of a strip gets its edges from the second one
				marks[lastIndex].left = marks[lastIndex].pos + side;
				marks[lastIndex].right = marks[lastIndex].pos - side;
			}
		}
		markIndex = (markIndex + 1) % MAX_MARKS;
		updated = true;
		return cur;
	}

	void LateUpdate()
	{
		if (!updated) return;
		updated = false;
		int segments = 0;
		for (int i = 0; i < MAX_MARKS; i++) {
			if (marks[i].lastIndex != -1) segments++;
		}
		Vector3[] vertices = new Vector3[segments * 4];
		Vector2[] uvs = new Vector2[segments * 4];
		Color[] colors = new Color[segments * 4];
		int[] triangles = new int[segments * 6];
		int s = 0;
		for (int i = 0; i < MAX_MARKS; i++) {
			if (marks[i].lastIndex == -1) continue;
			Mark last = marks[marks[i].lastIndex];
			vertices[s * 4] = last.left;
			vertices[s * 4 + 1] = last.right;
			vertices[s * 4 + 2] = marks[i].left;
			vertices[s * 4 + 3] = marks[i].right;
			uvs[s * 4] = new Vector2(0, 0);
			uvs[s * 4 + 1] = new Vector2(1, 0);
			uvs[s * 4 + 2] = new Vector2(0, 1);
			uvs[s * 4 + 3] = new Vector2(1, 1);
			colors[s * 4] = colors[s * 4 + 1] = new Color(0, 0, 0, last.intensity);
			colors[s * 4 + 2] = colors[s * 4 + 3] = new Color(0, 0, 0, marks[i].intensity);
			triangles[s * 6] = s * 4;
			triangles[s * 6 + 1] = s * 4 + 2;
			triangles[s * 6 + 2] = s * 4 + 1;
			triangles[s * 6 + 3] = s * 4 + 2;
			triangles[s * 6 + 4] = s * 4 + 3;
			triangles[s * 6 + 5] = s * 4 + 1;
			s++;
		}
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
