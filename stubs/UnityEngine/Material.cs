// Stand-in for the Unity engine: Material and Texture assets.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		internal Renderer instanceOf; // the renderer whose own copy this is

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
