// Stand-in for Unity's assets (UnityEngine): textures with a real pixel buffer, render textures,
// materials, shaders, meshes, audio clips, animation curves and Resources.Load, which reads a
// file under Resources/ when there is one and otherwise hands out a blank placeholder texture.
using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7, RGB111110Float = 22 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
	}

	public partial class Texture2D : Texture
	{
		Color32[] m_pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			m_pixels = new Color32[width * height];
		}
		// pixels are stored from the bottom row up, as Unity does
		public Color GetPixel(int x, int y) { return m_pixels[Index(x, y)]; }
		/// <summary>
		/// Coordinates outside the texture are always clamped here, whatever wrapMode says; Unity
		/// repeats them when wrapMode is Repeat.
		/// </summary>
		int Index(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return y * width + x;
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
		public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		/// <summary>
		/// Does nothing, as the pixels already live in this buffer; Unity's Apply uploads them to
		/// the GPU.
		/// </summary>
		public void Apply() { }
		public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color32[w * h]; return true; }
		/// Copy pixels of what this frame's GUI drew (rect in screen pixels, bottom-left origin).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32[] frame = GUI.s_frame;
			if (frame == null) StandIn.Log("ReadPixels outside a drawing frame: nothing read");
			for (int j = 0; j < (int)source.height; ++j)
				for (int i = 0; i < (int)source.width; ++i)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j;
					Color32 c = frame != null && sx >= 0 && sy >= 0 && sx < Screen.width && sy < Screen.height ? frame[sy * Screen.width + sx] : new Color32(0, 0, 0, 0);
					SetPixel(destX + i, destY + j, c);
				}
		}
		// the PNG's top row is the texture's last one
		public byte[] EncodeToPNG()
		{
			var png = PngBuilder.Create(width, height, true);
			for (int i = 0; i < m_pixels.Length; ++i) { Color32 c = m_pixels[i]; png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), i % width, height - 1 - i / width); }
			return png.Save();
		}
		public bool LoadImage(byte[] data)
		{
			Png png;
			// Only PNG data loads here; Unity's LoadImage also reads JPG.
			try { png = Png.Open(data); } catch (Exception) { return false; }
			width = png.Width; height = png.Height; m_pixels = new Color32[width * height];
			for (int i = 0; i < m_pixels.Length; ++i) { Pixel p = png.GetPixel(i % width, height - 1 - i / width); m_pixels[i] = new Color32(p.R, p.G, p.B, p.A); }
			return true;
		}
	}

	public partial class RenderTexture : Texture
	{
		public RenderTextureFormat format;
		public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format)
		{
			return new RenderTexture(width, height, depth, format) { name = "TempBuffer " + width + "x" + height };
		}
		/// <summary>
		/// ReleaseTemporary does nothing and GetTemporary always makes a new texture, unlike Unity,
		/// which pools temporaries for reuse.
		/// </summary>
		public static void ReleaseTemporary(RenderTexture rt) { }
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// Every shader reports as supported and Find never gives null, unlike Unity, which gives
		/// null for an unknown name.
		/// </summary>
		public bool isSupported { get { return true; } }
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public partial class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; m_props = new Dictionary<string, object>(source.m_props); }
		public void SetFloat(string prop, float v) { m_props[prop] = v; }
		public void SetTexture(string prop, Texture t) { m_props[prop] = t; if (prop == "_MainTex") mainTexture = t; }
		public void SetTextureOffset(string prop, Vector2 offset) { m_props[prop + "_Offset"] = offset; }
		public Vector2 GetTextureOffset(string prop) { return m_props.TryGetValue(prop + "_Offset", out object v) ? (Vector2)v : Vector2.zero; }
	}

	public partial class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public partial class AudioClip : Object
	{
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		/// Hermite interpolation between the keys, clamped outside them.
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 0;
			while (keys[i + 1].time < t) i++;
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time;
			float s = dt == 0f ? 0f : (t - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
		{
			float tan = t1 == t0 ? 0f : (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0f, tan), new Keyframe(t1, v1, tan, 0f));
		}
	}

	public static class Resources
	{
		/// the folder Resources.Load reads files from (host setting)
		public static string Root = "Resources";
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (s_cache.TryGetValue(key, out Object o) && o) return o;
			// A missing file still gives a blank placeholder texture, and other types a new empty
			// object, where Unity's Resources.Load returns null for an unknown path.
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				var t = new Texture2D(Placeholder.Width, Placeholder.Height) { name = path };
				string file = Path.Combine(Root, path + ".png");
				if (File.Exists(file)) t.LoadImage(File.ReadAllBytes(file));
				o = t;
			}
			else if (type == typeof(AudioClip)) o = new AudioClip { name = path };
			else if (typeof(Object).IsAssignableFrom(type)) { o = (Object)Activator.CreateInstance(type, true); o.name = path; }
			s_cache[key] = o;
			return o;
		}
		/// <summary>
		/// Nothing is unloaded and the operation is finished at once.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	/// The size of a blank placeholder texture (host setting).
	public static class Placeholder
	{
		public static int Width = 64, Height = 64;
	}
}
