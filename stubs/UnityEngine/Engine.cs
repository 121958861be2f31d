// Stand-in for Unity's player loop (UnityEngine): the live objects, the order of the
// MonoBehaviour messages in a frame, coroutines, Invoke, Destroy, Instantiate and level loading.
// `StandIn` is the face the host program uses to play Unity's part; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// The host's handle on the stand-in: settings, scenes, frames and the log.
	public static class StandIn
	{
		public static TextWriter Output = Console.Out;
		public static readonly List<string> LogLines = new List<string>();
		public static readonly List<string> Exceptions = new List<string>();
		public static bool QuitRequested;
		public static float FrameStep = 1f / 30f;
		public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
		/// a host name that WWW maps to an address on this machine
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();

		public static void Log(string line) { Log(line, Time.frameCount); }
		public static void Log(string line, int frame)
		{
			string s = frame + " " + line;
			LogLines.Add(s);
			if (Output != null) Output.WriteLine(s);
		}
		public static void RegisterScene(string name, Action build) { Scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// Forget every object and reset time, input and settings to a fresh start (tests use it).
		public static void Reset(string dataPath)
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Graphics.Reset();
			LogLines.Clear(); Exceptions.Clear(); BeforeUpdate.Clear();
			QuitRequested = false;
			Application.Reset(dataPath);
			AudioListener.pause = false;
		}
		/// Build and load a registered scene at once, as the first scene of a run.
		public static void LoadFirst(string name) { Engine.LoadNow(name); }
		/// The application goes to the background (true) or comes back (false).
		public static void ApplicationPause(bool paused)
		{
			Log("application " + (paused ? "paused" : "resumed"));
			foreach (GameObject go in Engine.Live())
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Engine.Call(mb, "OnApplicationPause", paused);
		}
		/// Run one frame of the player loop.
		public static void RunFrame() { Engine.Frame(); }
		/// Make GameObjects built inside `build` prefabs: kept out of the scene and never awoken.
		public static T Prefab<T>(Func<T> build)
		{
			bool was = Engine.prefabMode;
			Engine.prefabMode = true;
			try { return build(); } finally { Engine.prefabMode = was; }
		}
		public static IEnumerable<GameObject> Objects { get { return Engine.Live(); } }
		/// run once in the next frame before the Update messages, where Unity's UI events come
		public static readonly List<Action> BeforeUpdate = new List<Action>();
		/// frames an asynchronous level load takes
		public static int AsyncLoadFrames = 10;
	}

	internal static class Engine
	{
		internal static bool prefabMode;
		static bool s_building;
		static readonly List<GameObject> s_live = new List<GameObject>();
		static readonly List<MonoBehaviour> s_toAwake = new List<MonoBehaviour>();
		static readonly List<Object> s_toDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_destroyLater = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOp;
		internal static string loadedLevel = "";
		static float s_fixedAcc;
		internal static bool inFixed;

		internal static void Reset()
		{
			foreach (GameObject go in s_live.ToArray()) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
			s_live.Clear(); s_toAwake.Clear(); s_toDestroy.Clear(); s_destroyLater.Clear();
			pendingLevel = null; pendingOp = null; loadedLevel = ""; s_fixedAcc = 0; prefabMode = false; s_building = false;
		}

		internal static IEnumerable<GameObject> Live() { return s_live.ToArray(); }
		internal static void Register(GameObject go) { s_live.Add(go); }

		internal static void Added(Component c)
		{
			c.OnAddedInternal();
			if (c is MonoBehaviour mb)
			{
				if (s_building) s_toAwake.Add(mb);
				else if (c.gameObject.activeInHierarchy) Awake(mb);
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.m_awoken || mb.m_destroyed) return;
			mb.m_awoken = true;
			Call(mb, "Awake", null);
			if (mb.m_enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool now)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed || go.m_isPrefab) continue;
				if (now)
				{
					if (!mb.m_awoken) { if (!s_building) Awake(mb); }
					else if (mb.m_enabled) Call(mb, "OnEnable", null);
				}
				else if (mb.m_awoken)
				{
					if (mb.m_enabled) Call(mb, "OnDisable", null);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform ch in go.transform.m_children.ToArray())
				if (ch.gameObject.m_activeSelf) ActiveChanged(ch.gameObject, now);
		}

		// ---- messages ----
		static MethodInfo Find(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			if (s_methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
			{
				foreach (MethodInfo mi in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name) { m = mi; break; }
				if (m != null) break;
			}
			s_methods[key] = m;
			return m;
		}
		internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

		internal static bool Call(MonoBehaviour mb, string name, object arg) { return Call(mb, name, arg == null ? null : new object[] { arg }); }
		internal static bool Call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return false;
			int n = m.GetParameters().Length;
			object[] a = n == 0 ? null : (args != null && args.Length == n ? args : new object[n]);
			try
			{
				object r = m.Invoke(mb, a);
				if (r is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
			return true;
		}
		internal static void Report(Exception e)
		{
			string where = "";
			if (e.StackTrace != null)
			{
				string[] lines = e.StackTrace.Split('\n');
				if (lines.Length > 0) where = " " + lines[0].Trim();
			}
			string s = e.GetType().Name + ": " + e.Message + where;
			StandIn.Exceptions.Add(s);
			StandIn.Log("Exception " + s);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject go in s_live)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour mb && mb.m_enabled && mb.m_awoken && !mb.m_destroyed) l.Add(mb);
			}
			return l;
		}
		static void Each(List<MonoBehaviour> list, string name, bool needStarted)
		{
			foreach (MonoBehaviour mb in list)
			{
				if (mb.m_destroyed || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
				if (needStarted && !mb.m_started) continue;
				Call(mb, name, null);
			}
		}

		// ---- the frame ----
		internal static void Frame()
		{
			Time.BeginFrame();
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_started || mb.m_destroyed || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
				mb.m_started = true;
				Call(mb, "Start", null);
			}
			s_fixedAcc += Time.deltaTime;
			int steps = 0;
			// At most 10 fixed steps run per frame in this stub, however much time has built up,
			// and the leftover time is carried to later frames; Unity instead limits the catch-up
			// through Time.maximumDeltaTime.
			while (s_fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && steps < 10)
			{
				s_fixedAcc -= Time.fixedDeltaTime;
				steps++;
				inFixed = true;
				Time.fixedTime += Time.fixedDeltaTime;
				Each(Behaviours(), "FixedUpdate", true);
				Physics.Simulate(Time.fixedDeltaTime);
				inFixed = false;
			}
			foreach (Action a in StandIn.BeforeUpdate.ToArray())
			{
				try { a(); } catch (Exception e) { Report(e); }
			}
			StandIn.BeforeUpdate.Clear();
			all = Behaviours();
			Each(all, "Update", true);
			RunInvokes(all);
			foreach (MonoBehaviour mb in all) StepCoroutines(mb, false);
			Each(Behaviours(), "LateUpdate", true);
			ProcessDestroys();
			Camera.RenderAll();
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.m_started || mb.m_destroyed || !mb.m_enabled || !mb.gameObject.activeInHierarchy) continue;
				// OnGUI runs once per behaviour per frame in this stub, unlike Unity, which calls
				// it several times a frame, once for each GUI event such as Layout, Repaint and
				// each input event.
				if (!Has(mb, "OnGUI")) continue;
				GUI.BeginOnGUI();
				Call(mb, "OnGUI", null);
			}
			GUI.EndFrame();
			foreach (MonoBehaviour mb in Behaviours()) StepCoroutines(mb, true);
			GUI.s_frame = null;	// the frame buffer can be read only while the frame is drawn
			ProcessDestroys();
			for (int i = s_destroyLater.Count - 1; i >= 0; --i)
				if (s_destroyLater[i].Key <= Time.time) { DestroyNow(s_destroyLater[i].Value); s_destroyLater.RemoveAt(i); }
			// allowSceneActivation is never read, so a level loads as soon as progress reaches 0.9
			// even when it is false; Unity holds the load at 0.9 until allowSceneActivation is set
			// back to true. With AsyncLoadFrames at 10, progress grows by 0.09 a frame and reaches
			// 0.9 after 10 frames, and the load itself runs in the frame after that.
			if (pendingOp != null && pendingOp.progress < 0.9f) pendingOp.progress = Mathf.Min(0.9f, pendingOp.progress + 0.9f / StandIn.AsyncLoadFrames);
			else if (pendingLevel != null)
			{
				string lv = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = null; pendingOp = null;
				LoadNow(lv);
				if (op != null) { op.isDone = true; op.progress = 1f; }
			}
			Input.EndFrame();
		}

		static void RunInvokes(List<MonoBehaviour> all)
		{
			foreach (MonoBehaviour mb in all)
			{
				if (mb.m_invokes.Count == 0) continue;
				foreach (var p in mb.m_invokes.ToArray())
				{
					if (p.Key > Time.time || mb.m_destroyed) continue;
					mb.m_invokes.Remove(p);
					Call(mb, p.Value, null);
				}
			}
		}

		// ---- coroutines ----
		static void StepCoroutines(MonoBehaviour mb, bool endOfFrame)
		{
			foreach (Coroutine co in mb.m_coroutines.ToArray())
			{
				if (co.m_done || mb.m_destroyed) continue;
				bool eof = co.m_waitFor is WaitForEndOfFrame;
				if (eof != endOfFrame) continue;
				if (!Ready(co.m_waitFor)) continue;
				Step(mb, co);
			}
		}
		static bool Ready(object w)
		{
			if (w == null) return true;
			if (w is WaitForSeconds ws) return Time.time >= ws.m_until;
			if (w is AsyncOperation ao) return ao.isDone;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine c) return c.m_done;
			return true;
		}
		internal static void Step(MonoBehaviour mb, Coroutine co)
		{
			co.m_waitFor = null;
			while (co.m_stack.Count > 0)
			{
				IEnumerator e = co.m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Report(ex); co.m_done = true; mb.m_coroutines.Remove(co); return; }
				if (co.m_done) return;
				if (!more) { co.m_stack.Pop(); continue; }
				object cur = e.Current;
				if (cur is IEnumerator nested) { co.m_stack.Push(nested); continue; }
				if (cur is WaitForSeconds ws) ws.m_until = Time.time + ws.m_seconds;
				co.m_waitFor = cur;
				return;
			}
			co.m_done = true;
			mb.m_coroutines.Remove(co);
		}

		// ---- destroy ----
		internal static void DestroyAtFrameEnd(Object o) { if (!s_toDestroy.Contains(o)) s_toDestroy.Add(o); }
		internal static void DestroyLater(Object o, float t) { s_destroyLater.Add(new KeyValuePair<float, Object>(t, o)); }
		static void ProcessDestroys()
		{
			while (s_toDestroy.Count > 0)
			{
				Object o = s_toDestroy[0];
				s_toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			if (o is GameObject go)
			{
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				DestroyTree(go);
			}
			else if (o is Transform) { DestroyNow(((Transform)o).gameObject); }
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.gameObject?.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (Transform ch in go.transform.m_children.ToArray()) DestroyTree(ch.gameObject);
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed && active && mb.m_enabled) Call(mb, "OnDisable", null);
			}
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
			go.m_destroyed = true;
			s_live.Remove(go);
		}
		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_awoken) Call(mb, "OnDestroy", null);
				mb.StopAllCoroutines();
				mb.m_invokes.Clear();
			}
			c.m_destroyed = true;
		}

		// ---- levels ----
		internal static void RequestLevel(string name, AsyncOperation op)
		{
			StandIn.Log("LoadLevel " + name);
			pendingLevel = name;
			pendingOp = op;
		}
		internal static string LevelName(int index)
		{
			return index >= 0 && index < StandIn.Scenes.Count ? StandIn.Scenes[index].Key : "#" + index;
		}
		internal static void LoadNow(string name)
		{
			int idx = StandIn.Scenes.FindIndex(p => p.Key == name);
			if (idx < 0) { StandIn.Log("level " + name + " is not registered in this host"); return; }
			foreach (GameObject go in s_live.ToArray())
				if (!go.m_keepOnLoad && (go.hideFlags & HideFlags.DontSave) != HideFlags.DontSave && go.transform.m_parent == null && !go.m_destroyed) DestroyNow(go);
			s_toDestroy.Clear();
			loadedLevel = name;
			Build(StandIn.Scenes[idx].Value);
			StandIn.Log("level " + name + " loaded");
		}
		/// Run a builder with Awake held back until every object of it exists, as a scene load does.
		internal static void Build(Action build)
		{
			bool was = s_building;
			s_building = true;
			try { build(); }
			finally { s_building = was; }
			if (was) return;
			var list = new List<MonoBehaviour>(s_toAwake);
			s_toAwake.Clear();
			foreach (MonoBehaviour mb in list)
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
		}

		// ---- Instantiate ----
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
		{
			if (!(orig is GameObject) && !(orig is Component))
			{
				// Objects other than GameObjects and components are cloned member by member, so
				// any array, list or other reference they hold is shared with the original; Unity
				// copies their serialized data instead.
				var o = (Object)typeof(object).GetMethod("MemberwiseClone", All).Invoke(orig, null);
				o.m_destroyed = false;
				return o;
			}
			GameObject src = orig as GameObject ?? ((Component)orig).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(src, map);
				foreach (var p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)p.Value, map);
				if (pos.HasValue) copy.transform.position = pos.Value;
				if (rot.HasValue) copy.transform.rotation = rot.Value;
				foreach (var p in new List<KeyValuePair<object, object>>(map))
					if (p.Value is Component c && !(c is Transform)) Added(c);
			});
			return orig is GameObject ? copy : (Object)map[orig];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, prefabMode);
			go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[st] = t;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in st.m_children)
			{
				GameObject cg = CopyTree(ch.gameObject, map);
				cg.transform.m_parent = t;
				t.m_children.Add(cg.transform);
			}
			return go;
		}
		static bool Serialized(FieldInfo f, bool engineType)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly && (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component)
				|| f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)))
				return f.Name == "m_enabled";
			if (engineType) return true;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.IsPublic) return !f.IsDefined(typeof(NonSerializedAttribute));
			return f.IsDefined(typeof(SerializeField));
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			bool engine = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
					if (Serialized(f, engine)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return a.Clone();
				Array na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; ++i) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.IsValueType) return v;
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly)
			{
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(All))
					if (!f.IsStatic) f.SetValue(n, CopyValue(f.GetValue(v), map));
				return n;
			}
			// Any other reference, such as a Dictionary or a class without [Serializable], is
			// handed to the copy as the same instance, so the copy and the original share it;
			// Unity does not serialize such fields, so its copy keeps whatever its own constructor
			// and field initializers gave.
			return v;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds, m_until;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame { }
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}
}
