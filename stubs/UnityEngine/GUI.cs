// Stand-in for the Unity engine: GUI elements and text (GUIText, GUITexture, GUIStyle, GUIContent, Font, TextMesh).
namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public class Font : Object { }

	// A plain character metric: each character is half the font size wide, a line is the font size high.
	internal static class TextMetrics
	{
		internal const int DefaultFontSize = 16;

		internal static Vector2 Size(string text, float fontSize)
		{
			int longest = 0, lines = 1, run = 0;
			foreach (char ch in text ?? "")
			{
				if (ch == '\n') { lines++; run = 0; continue; }
				if (++run > longest) longest = run;
			}
			return new Vector2(longest * fontSize * 0.5f, lines * fontSize);
		}
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		private Material mat;

		public Material material
		{
			get { if (mat == null) mat = new Material(); return mat; }
			set { mat = value; }
		}

		// Anchored upper left at the viewport position of the transform.
		public Rect GetScreenRect()
		{
			Vector2 size = TextMetrics.Size(text, fontSize > 0 ? fontSize : TextMetrics.DefaultFontSize);
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height - size.y, size.x, size.y);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// The viewport position of the transform in pixels, plus the pixel inset.
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;

		public Vector2 CalcSize(GUIContent content)
		{
			return TextMetrics.Size(content.text, fontSize > 0 ? fontSize : TextMetrics.DefaultFontSize);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1f;
	}
}
