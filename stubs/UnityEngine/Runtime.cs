// Stand-in for Unity's runtime services (UnityEngine): Time, Application, Screen, Input, Debug,
// SystemInfo and the enums they use. The host program sets the settings and each frame's input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, Unknown = 42 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public static class Time
	{
		static float s_delta, s_time, s_real, s_scale = 1f, s_fixed = 0.02f;
		static int s_frame;
		internal static void Reset() { s_delta = s_time = s_real = 0f; s_scale = 1f; s_fixed = 0.02f; s_frame = 0; fixedTime = 0f; }
		internal static void BeginFrame()
		{
			s_frame++;
			// Real time advances by FrameStep each frame rather than by the wall clock, unlike
			// Unity, where realtimeSinceStartup is measured time.
			s_real += StandIn.FrameStep;
			s_delta = StandIn.FrameStep * s_scale;
			s_time += s_delta;
		}
		public static float deltaTime { get { return Engine.inFixed ? s_fixed : s_delta; } }
		public static float time { get { return Engine.inFixed ? fixedTime : s_time; } }
		public static float fixedTime { get; internal set; }
		public static float timeScale { get { return s_scale; } set { s_scale = Mathf.Max(0f, value); } }
		public static float fixedDeltaTime { get { return s_fixed; } set { s_fixed = value; } }
		public static float realtimeSinceStartup { get { return s_real; } }
		public static int frameCount { get { return s_frame; } }
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		static string s_data;
		public static int targetFrameRate = -1;
		internal static void Reset(string dataPath) { s_data = dataPath; }
		public static string persistentDataPath
		{
			get { string p = s_data ?? Path.Combine(Directory.GetCurrentDirectory(), "data"); Directory.CreateDirectory(p); return p; }
		}
		public static string temporaryCachePath
		{
			get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
		}
		public static string loadedLevelName { get { return Engine.loadedLevel; } }
		public static void LoadLevel(string name) { Engine.RequestLevel(name, null); }
		public static void LoadLevel(int index) { Engine.RequestLevel(Engine.LevelName(index), null); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLevel(name, op); return op; }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.LevelName(index)); }
		/// <summary>
		/// Only logs the URL; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { StandIn.Log("OpenURL " + url); }
		/// <summary>
		/// Only logs and sets a flag for the host; Unity closes the player.
		/// </summary>
		public static void Quit() { StandIn.Log("Quit"); StandIn.QuitRequested = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width = 960, height = 640;
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These give fixed values here; Unity reports the real device's model and what it
		/// supports.
		/// </summary>
		public static string deviceModel { get { return "StandIn"; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat f) { return true; }
	}

	public static class Debug
	{
		public static void Log(object message) { StandIn.Log("Debug.Log " + message); }
		public static void LogError(object message) { StandIn.Log("Debug.LogError " + message); }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> s_touches = new List<Touch>();
		static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static readonly bool[] s_mouse = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);
		public static bool compensateSensors = true;

		internal static void Reset()
		{
			s_touches.Clear(); s_keysDown.Clear(); s_axes.Clear();
			for (int i = 0; i < s_mouse.Length; ++i) s_mouse[i] = s_mouseDown[i] = s_mouseUp[i] = false;
			mousePosition = Vector3.zero; acceleration = new Vector3(0f, 0f, -1f);
		}
		internal static void EndFrame()
		{
			s_keysDown.Clear();
			for (int i = 0; i < s_mouseDown.Length; ++i) s_mouseDown[i] = s_mouseUp[i] = false;
			s_axes.Remove("Mouse X"); s_axes.Remove("Mouse Y");
		}

		// the host's side: this frame's input
		public static void SetTouches(IEnumerable<Touch> touches) { s_touches.Clear(); s_touches.AddRange(touches); }
		public static void PressKey(KeyCode k) { s_keysDown.Add(k); }
		public static void SetMouse(int button, bool down)
		{
			if (down && !s_mouse[button]) s_mouseDown[button] = true;
			if (!down && s_mouse[button]) s_mouseUp[button] = true;
			s_mouse[button] = down;
		}
		public static void SetAxis(string name, float value) { s_axes[name] = value; }
		public static bool MouseClickedThisFrame { get { return s_mouseUp[0]; } }

		public static int touchCount { get { return s_touches.Count; } }
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static bool GetKeyDown(KeyCode k) { return s_keysDown.Contains(k); }
		public static bool GetMouseButton(int b) { return s_mouse[b]; }
		public static bool GetMouseButtonDown(int b) { return s_mouseDown[b]; }
		public static bool GetMouseButtonUp(int b) { return s_mouseUp[b]; }
		/// <summary>
		/// An axis the host has not set reads as 0 here; Unity throws an ArgumentException for an
		/// axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return s_axes.TryGetValue(name, out float v) ? v : 0f; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
