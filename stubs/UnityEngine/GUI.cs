// Stand-in for Unity's immediate-mode GUI (UnityEngine): what OnGUI draws is recorded as the
// frame's draw list ("the screen"), and GUI.Button answers this frame's click.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	/// One thing drawn this frame: the texture (or text), where, in which colour, turned by how much.
	public class DrawItem
	{
		public string kind, what;
		public Rect rect;
		public Color color;
		public float rotation;
		public override string ToString()
		{
			var ci = CultureInfo.InvariantCulture;
			string s = string.Format(ci, "{0} {1} {2:0.#} {3:0.#} {4:0.#} {5:0.#}", kind, what, rect.x, rect.y, rect.width, rect.height);
			if (color.r != 1f || color.g != 1f || color.b != 1f || color.a != 1f)
				s += string.Format(ci, " color {0:0.##} {1:0.##} {2:0.##} {3:0.##}", color.r, color.g, color.b, color.a);
			if (Mathf.Abs(rotation) > 0.01f) s += string.Format(ci, " rot {0:0.#}", rotation);
			return s;
		}
	}

	public class GUIStyleState { public Color textColor = Color.black; }
	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}
	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		/// <summary>
		/// Unity measures the font's real glyphs; this stub sums fixed advances of 0.3, 0.6 or 0.9
		/// of the size and takes 1.25 times it as height, so "Hi" at size 20 is 18 wide, 25 high.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			Font f = font ?? Font.Default;
			float w = 0;
			foreach (char c in content.text ?? "") w += f.Advance(c, fontSize);
			return new Vector2(w, f.LineHeight(fontSize));
		}
	}

	public static class GUI
	{
		public static List<DrawItem> DrawList = new List<DrawItem>();
		static List<DrawItem> s_building = new List<DrawItem>();
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// a texture the frame is drawn into (glyph pixels), for ReadPixels
		internal static Color32[] s_frame;

		internal static void Reset() { DrawList = new List<DrawItem>(); s_building = new List<DrawItem>(); color = Color.white; matrix = Matrix4x4.identity; }
		internal static void BeginFrame()
		{
			s_building = new List<DrawItem>();
			s_frame = new Color32[Screen.width * Screen.height];
		}
		internal static void BeginOnGUI() { color = Color.white; matrix = Matrix4x4.identity; }
		internal static void EndFrame() { DrawList = s_building; }

		static float Rotation() { return Mathf.Atan2(matrix.m10, matrix.m00) * Mathf.Rad2Deg; }
		static void Add(string kind, string what, Rect r)
		{
			s_building.Add(new DrawItem { kind = kind, what = what, rect = r, color = color, rotation = Rotation() });
		}
		static string Name(Texture t) { return (object)t == null ? "null" : t.name; }

		/// <summary>
		/// Unity draws the texture; this stub only records a "tex" item with the texture's name and
		/// puts no pixels into s_frame.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { Add("tex", Name(image), position); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			var ci = CultureInfo.InvariantCulture;
			Add("tex", Name(image) + string.Format(ci, "[{0:0.###},{1:0.###},{2:0.###},{3:0.###}]", texCoords.x, texCoords.y, texCoords.width, texCoords.height), position);
		}
		public static void Label(Rect position, string text) { Label(position, text, null); }
		/// <summary>
		/// Unity draws the text in the style's font; this stub records a label item and, only when
		/// the style has a font, paints each non-space glyph as a filled box into s_frame.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Add("label", "\"" + (text ?? "").Replace("\n", "\\n") + "\"", position);
			if (style != null && style.font != null) style.font.Render(text, position, style, s_frame);
		}
		public static bool Button(Rect position, string text) { Add("button", "\"" + text + "\"", position); return Clicked(position); }
		public static bool Button(Rect position, Texture image) { Add("button", Name(image), position); return Clicked(position); }

		static bool Clicked(Rect r)
		{
			Vector2 p;
			if (Input.MouseClickedThisFrame) p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			else
			{
				bool found = false; p = Vector2.zero;
				foreach (Touch t in Input.touches)
					if (t.phase == TouchPhase.Ended) { p = new Vector2(t.position.x, Screen.height - t.position.y); found = true; break; }
				if (!found) return false;
			}
			Vector3 local = matrix.inverse.MultiplyPoint3x4(new Vector3(p.x, p.y, 0f));
			return r.Contains(new Vector2(local.x, local.y));
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Vector3 pv = new Vector3(pivot.x, pivot.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pv, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pv, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	/// A dynamic font. The stand-in has no font rasteriser: glyphs get a fixed metric and are
	/// drawn as filled boxes, which is all that measuring and reading pixels back needs.
	public partial class Font : Object
	{
		internal static readonly Font Default = new Font();
		public int fontSize = 16;
		public Font() { }
		public Font(string name) { this.name = name; }
		int Size(int styleSize) { return styleSize > 0 ? styleSize : fontSize; }
		internal float Advance(char c, int styleSize)
		{
			int s = Size(styleSize);
			if (c == ' ') return Mathf.Round(s * 0.3f);
			if (c == 'i' || c == 'l' || c == 'j' || c == '!' || c == '.' || c == ',' || c == '\'' || c == '|' || c == ':' || c == ';') return Mathf.Round(s * 0.3f);
			if (c == 'm' || c == 'w' || c == 'M' || c == 'W' || c == '@') return Mathf.Round(s * 0.9f);
			return Mathf.Round(s * 0.6f);
		}
		internal float LineHeight(int styleSize) { return Mathf.Round(Size(styleSize) * 1.25f); }
		internal void Render(string text, Rect r, GUIStyle style, Color32[] frame)
		{
			if (frame == null || text == null) return;
			float x = r.x, y = r.y, lh = LineHeight(style.fontSize);
			Color32 c = style.normal.textColor;
			foreach (char ch in text)
			{
				float adv = Advance(ch, style.fontSize);
				if (style.wordWrap && x + adv > r.xMax) { x = r.x; y += lh; }
				if (ch != ' ')
					for (int py = (int)y + 2; py < (int)(y + lh) - 2; ++py)
						for (int px = (int)x + 1; px < (int)(x + adv) - 1; ++px)
							if (px >= 0 && py >= 0 && px < Screen.width && py < Screen.height)
								frame[(Screen.height - 1 - py) * Screen.width + px] = c;
				x += adv;
			}
		}
	}
}
