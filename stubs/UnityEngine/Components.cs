// Stand-in for Unity's built-in components (UnityEngine): audio, renderers, camera maths, lights,
// particles, animation and text meshes hold their values and log what is played or emitted;
// rigidbodies are integrated and colliders tested as spheres (see Physics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public partial class AudioSource : Behaviour
	{
		bool m_playing;
		public bool isPlaying { get { return m_playing && enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Only flags the source as playing and logs; no sound is made.
		/// </summary>
		public void Play() { if (!enabled || !gameObject.activeInHierarchy) return; m_playing = true; StandIn.Log("audio play " + name); }
		public void Stop() { if (m_playing) StandIn.Log("audio stop " + name); m_playing = false; }
	}

	public partial class Renderer : Component
	{
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		Material m_shared, m_instance;
		public Material sharedMaterial { get { return m_shared; } set { m_shared = value; m_instance = null; } }
		public Material material
		{
			get
			{
				if (m_instance == null) { m_instance = m_shared == null ? new Material((Shader)null) : new Material(m_shared); m_shared = m_instance; }
				return m_instance;
			}
			set { m_shared = m_instance = value; }
		}
	}
	public partial class MeshRenderer : Renderer { }

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();
	}

	public partial class TextMesh : Component
	{
		public string text = "";
	}

	public partial class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public partial class ParticleSystem : Component
	{
		/// <summary>
		/// Only logs; no particles are emitted, unlike Unity.
		/// </summary>
		public void Emit(int count) { StandIn.Log("emit " + name + " " + count); }
	}

	/// The legacy particle emitter: holds its switch.
	public partial class ParticleEmitter : Component
	{
		public bool emit;
	}

	public partial class Animation : Behaviour
	{
		string m_playing;
		public bool isPlaying { get { return m_playing != null; } }
		public bool Play(string animation) { m_playing = animation; StandIn.Log("animation " + name + " " + animation); return true; }
	}

	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public RenderTexture targetTexture;
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		[Obsolete] public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.Live())
					if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		/// <summary>
		/// Draws nothing, unlike Unity, where Render renders the camera on demand.
		/// </summary>
		public void Render() { }

		// screen: pixels from the bottom-left; viewport: 0..1
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(new Vector3(p.x / pixelWidth, p.y / pixelHeight, 0f)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 dir = new Vector3((v.x * 2f - 1f) * t * aspect, (v.y * 2f - 1f) * t, 1f);
			Vector3 origin = transform.position + transform.rotation * (dir * nearClipPlane);
			return new Ray(origin, transform.rotation * dir);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (Mathf.Abs(l.z) < 1e-6f) l.z = 1e-6f;
			return new Vector3((l.x / (l.z * t * aspect) + 1f) * 0.5f, (l.y / (l.z * t) + 1f) * 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		/// Image effects: each enabled camera hands a frame to its OnRenderImage scripts.
		internal static void RenderAll()
		{
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled) continue;
				RenderTexture src = null;
				foreach (Component c in go.m_components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !mb.enabled || !mb.m_started || !Engine.Has(mb, "OnRenderImage")) continue;
					if (src == null) src = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24) { name = "CameraTarget" };
					var dst = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24) { name = "CameraDestination" };
					Engine.Call(mb, "OnRenderImage", new object[] { src, dst });
					src = dst;
				}
			}
		}
	}

	public static class Graphics
	{
		static readonly HashSet<string> s_logged = new HashSet<string>();
		internal static void Reset() { s_logged.Clear(); }
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }
		/// <summary>
		/// Nothing is drawn into dest; each material and pass is only logged, once until Reset,
		/// whereas Unity copies source into dest through the material's shader.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			string what = (mat != null ? mat.name : "copy") + " pass " + pass;
			if (s_logged.Add(what)) StandIn.Log("Graphics.Blit " + what);
		}
	}

	public static class LayerMask
	{
		static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy", "Player", "Bullet" };
		/// <summary>
		/// The layer table is fixed here, with Enemy, Player and Bullet at 8 to 10; Unity reads
		/// user layers from the project settings.
		/// </summary>
		public static int NameToLayer(string name) { return Array.IndexOf(s_layers, name); }
	}
}
