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
		public static float volume = 1f;
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, mute, playOnAwake = true;
		bool m_playing;
		public bool isPlaying { get { return m_playing && enabled && gameObject.activeInHierarchy; } }
		public void Play() { m_playing = true; StandIn.Log("audio play " + name + (clip != null ? " " + clip.name : "")); }
		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip c) { StandIn.Log("audio play " + name + " " + (c != null ? c.name : "")); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
		public void Stop() { if (m_playing) StandIn.Log("audio stop " + name); m_playing = false; }
		public void Pause() { m_playing = false; }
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
		public Material[] materials { get { return new Material[] { material }; } set { if (value != null && value.Length > 0) material = value[0]; } }
		public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SkinnedMeshRenderer : Renderer { }
	public partial class LineRenderer : Renderer { }

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh = new Mesh();
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public partial class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
	}

	public partial class Light : Behaviour
	{
		public float intensity = 1f, range = 10f;
		public Color color = Color.white;
	}

	public partial class ParticleSystem : Component
	{
		bool m_playing;
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public float startSize = 1f, startSpeed = 5f, emissionRate = 10f;
		public int particleCount;
		public bool isPlaying { get { return m_playing; } }
		public void Emit(int count) { particleCount += count; StandIn.Log("emit " + name + " " + count); }
		public void Play() { m_playing = true; StandIn.Log("particles play " + name); }
		public void Stop() { m_playing = false; }
		public void Clear() { particleCount = 0; }
	}

	/// The legacy particle emitter: holds its switch and counts what it emits.
	public partial class ParticleEmitter : Component
	{
		public bool emit;
		public bool enabled = true;
		public float minEmission, maxEmission, minSize, maxSize;
		public int particleCount;
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public partial class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		string m_playing;
		public bool isPlaying { get { return m_playing != null; } }
		public bool IsPlaying(string name) { return m_playing == name; }
		public bool Play() { return Play("default"); }
		public bool Play(string animation) { m_playing = animation; StandIn.Log("animation " + name + " " + animation); return true; }
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { m_playing = null; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum DepthTextureMode { None = 0, Depth = 1 }
	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public DepthTextureMode depthTextureMode;
		public RenderTexture targetTexture;
		float m_aspect = -1f;
		public float aspect { get { return m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; } set { m_aspect = value; } }
		[Obsolete] public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		[Obsolete] public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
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
		public static Camera current;
		public int renderCount;
		public void Render() { renderCount++; }
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
			transform.position = other.transform.position; transform.rotation = other.transform.rotation;
		}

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
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 l = new Vector3((v.x * 2f - 1f) * t * aspect * v.z, (v.y * 2f - 1f) * t * v.z, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z)); }

		/// Image effects: each enabled camera hands a frame to its OnRenderImage scripts.
		internal static void RenderAll()
		{
			foreach (GameObject go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled) continue;
				cam.renderCount++;
				RenderTexture src = null;
				foreach (Component c in go.m_components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !mb.enabled || !mb.m_started || !Engine.Has(mb, "OnRenderImage")) continue;
					if (src == null) src = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24) { name = "CameraTarget" };
					var dst = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24) { name = "CameraDestination" };
					current = cam;
					Engine.Call(mb, "OnRenderImage", new object[] { src, dst });
					current = null;
					src = dst;
				}
			}
		}
	}

	public static class Graphics
	{
		public static int blitCount;
		static readonly HashSet<string> s_logged = new HashSet<string>();
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			blitCount++;
			string what = (mat != null ? mat.name : "copy") + " pass " + pass;
			if (s_logged.Add(what)) StandIn.Log("Graphics.Blit " + what);
		}
	}

	public static class LayerMask
	{
		static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy", "Player", "Bullet" };
		public static int NameToLayer(string name) { return Array.IndexOf(s_layers, name); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_layers.Length ? s_layers[layer] : ""; }
	}
}
