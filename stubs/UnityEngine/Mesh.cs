// Stand-in for the Unity engine: Mesh data and the MeshFilter that holds it.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] verts = new Vector3[0];
		private Vector2[] uvs = new Vector2[0];
		private Color[] cols = new Color[0];
		private int[] tris = new int[0];
		public Bounds bounds;
		internal MeshFilter instanceOf; // the filter whose own copy this is

		public Mesh() { }
		internal Mesh(Mesh source)
		{
			name = source.name;
			verts = source.vertices; uvs = source.uv; cols = source.colors; tris = source.triangles;
			bounds = source.bounds;
		}

		// Arrays are copied in and out, as in Unity; new vertices recalculate the bounds.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}

		public void Clear()
		{
			verts = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// As in Unity, reading mesh gives this filter its own copy of the shared one.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || sharedMesh.instanceOf != this)
				{
					sharedMesh = sharedMesh == null ? new Mesh() : new Mesh(sharedMesh);
					sharedMesh.instanceOf = this;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}
}
