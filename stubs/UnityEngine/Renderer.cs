// Stand-in for the Unity engine: renderers (Renderer, MeshRenderer, LineRenderer) and their world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (sharedMaterial == null || sharedMaterial.instanceOf != this)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					sharedMaterial.instanceOf = this;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				Bounds local;
				MeshFilter mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
				TextMesh tm = GetComponent(typeof(TextMesh)) as TextMesh;
				// Without a mesh or a TextMesh, as for a LineRenderer, bounds is a zero-size box
				// at the transform's position, whereas Unity's covers what the renderer draws.
				if (mf != null && mf.sharedMesh != null) local = mf.sharedMesh.bounds;
				else if (tm != null) local = new Bounds(Vector3.zero, TextMetrics.Size(tm.text, 1f) * tm.characterSize);
				else return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		internal List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}
}
