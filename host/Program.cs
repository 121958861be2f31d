// The host program: plays Unity's part for the game's scripts. It registers the scenes, loads the
// first one, runs the frame loop, feeds input from a script and prints what happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Loading", input = null, data = null;
		int frames = 900;
		// Options are read as name/value pairs; a last name with no value after it fails the loop
		// test and is ignored without an error.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string v = args[i + 1];
			switch (args[i])
			{
				case "--scene": scene = v; break;
				case "--platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), v); break;
				case "--frames": frames = int.Parse(v); break;
				case "--input": input = v; break;
				case "--screen":
					// The value is WIDTHxHEIGHT, e.g. 960x640 gives width 960 and height 640; a
					// value without 'x' throws on wh[1].
					string[] wh = v.Split('x');
					Screen.width = int.Parse(wh[0]); Screen.height = int.Parse(wh[1]);
					break;
				case "--lang": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), v); break;
				case "--data": data = v; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		var script = new InputScript(input == null ? new string[0] : File.ReadAllLines(input));
		Run(scene, frames, script, data);
		return 0;
	}

	/// Start a fresh run at a scene (tests use this too).
	public static void Start(string scene, string data)
	{
		// The steps run in this order on every start: reset StandIn with the data, start the
		// receipt server, register the scenes so the first can be loaded by name, then disconnect
		// the pad; a null scene leaves nothing loaded.
		StandIn.Reset(data);
		ReceiptServer.Start();
		Scenes.Register();
		MOGAController.Instance.Disconnect();
		if (scene != null) StandIn.LoadFirst(scene);
	}

	public static void Run(string scene, int frames, InputScript script, string data)
	{
		Start(scene, data);
		// Frames count from 1, so script lines for frame 0 never fire; the loop ends after the
		// last frame, when StandIn asks to quit, or when Frame reports a quit event.
		for (int f = 1; f <= frames && !StandIn.QuitRequested; ++f)
			if (!script.Frame(f)) break;
	}
}

/// Input script: one event a line, `<frame> <event>`, coordinates in GUI space (top-left origin).
public class InputScript
{
	/// <summary>
	/// Events by frame, each the whole split line: p[0] is the frame, p[1] the event name, the rest
	/// its arguments; tap and drag queue their later events here.
	/// </summary>
	readonly Dictionary<int, List<string[]>> m_events = new Dictionary<int, List<string[]>>();
	/// <summary>
	/// Fingers still down after the last frame, by id; they are repeated as Stationary and give
	/// Press the previous position for deltaPosition.
	/// </summary>
	readonly Dictionary<int, Touch> m_held = new Dictionary<int, Touch>();
	readonly List<KeyValuePair<int, string[]>> m_generated = new List<KeyValuePair<int, string[]>>();
	bool m_mouseHeld;

	public InputScript(IEnumerable<string> lines)
	{
		foreach (string raw in lines)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			Add(int.Parse(p[0]), p);
		}
	}
	public InputScript(params string[] lines) : this((IEnumerable<string>)lines) { }
	void Add(int frame, string[] p)
	{
		if (!m_events.TryGetValue(frame, out var l)) m_events[frame] = l = new List<string[]>();
		l.Add(p);
	}
	static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static bool TouchPlatform { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }

	/// Feed frame f's input, run the frame and print what was asked; false when the script quits.
	public bool Frame(int f)
	{
		var touches = new Dictionary<int, Touch>();
		bool draws = false, quit = false;
		var clicks = new List<string>();
		if (m_events.TryGetValue(f, out var list))
			foreach (string[] p in list)
			{
				if (p[1] != "draws") StandIn.Log("input " + string.Join(" ", p, 1, p.Length - 1), f);
				switch (p[1])
				{
					case "tap":
						// A tap is a Began touch of finger 0 now and a release at the same point
						// queued for the next frame.
						Press(touches, 0, TouchPhase.Began, ParseFloat(p[2]), ParseFloat(p[3]));
						Add(f + 1, new[] { (f + 1).ToString(), "release", "0", p[2], p[3] });
						break;
					case "release": Press(touches, int.Parse(p[2]), TouchPhase.Ended, ParseFloat(p[3]), ParseFloat(p[4])); break;
					case "touch":
						Press(touches, int.Parse(p[2]), (TouchPhase)Enum.Parse(typeof(TouchPhase), p[3], true), ParseFloat(p[4]), ParseFloat(p[5]));
						break;
					case "drag":
					{
						// Example: `10 drag 0 0 100 50 4` begins at (0,0) on frame 10, moves
						// through (25,12.5), (50,25), (75,37.5) and (100,50) on frames 11 to 14,
						// and releases at (100,50) on frame 15; a step count below 1 is taken as
						// 1.
						float x1 = ParseFloat(p[2]), y1 = ParseFloat(p[3]), x2 = ParseFloat(p[4]), y2 = ParseFloat(p[5]);
						int n = Math.Max(1, int.Parse(p[6]));
						Press(touches, 0, TouchPhase.Began, x1, y1);
						for (int k = 1; k <= n; ++k)
						{
							float t = (float)k / n;
							Add(f + k, new[] { "", "move", "0", (x1 + (x2 - x1) * t).ToString(CultureInfo.InvariantCulture), (y1 + (y2 - y1) * t).ToString(CultureInfo.InvariantCulture) });
						}
						Add(f + n + 1, new[] { "", "release", "0", p[4], p[5] });
						break;
					}
					case "move": Press(touches, int.Parse(p[2]), TouchPhase.Moved, ParseFloat(p[3]), ParseFloat(p[4])); break;
					case "mouse":
						// GUI y is flipped to screen space, e.g. y 100 on a 640-high screen gives
						// 540; a word other than down or up only moves the mouse.
						Input.mousePosition = new Vector3(ParseFloat(p[3]), Screen.height - ParseFloat(p[4]), 0f);
						if (p[2] == "down") Input.SetMouse(0, true);
						else if (p[2] == "up") Input.SetMouse(0, false);
						break;
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[2], true)); break;
					// `axis Horizontal 1` sets Horizontal to 1 and `axis Mouse X 0.5` sets Mouse X
					// to 0.5: a fifth token joins the name, and the last token is the value.
					case "axis": Input.SetAxis(p[2] + (p.Length > 4 ? " " + p[3] : ""), ParseFloat(p[p.Length - 1])); break;
					case "accel": Input.acceleration = new Vector3(ParseFloat(p[2]), ParseFloat(p[3]), ParseFloat(p[4])); break;
					case "pad": Scenes.Pad(p); break;
					case "click": clicks.Add(p[2]); break;
					// Pause or resume is queued on StandIn.BeforeUpdate rather than called now;
					// any word but pause means resume.
					case "app": StandIn.BeforeUpdate.Add(() => StandIn.ApplicationPause(p[2] == "pause")); break;
					case "draws": draws = true; break;
					case "quit": quit = true; break;
					default: StandIn.Log("unknown input event " + p[1]); break;
				}
			}
		// touches held from earlier frames stay on the screen, stationary
		foreach (var h in m_held)
			if (!touches.ContainsKey(h.Key))
			{
				Touch t = h.Value; t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
				touches[h.Key] = t;
			}
		// Held fingers are rebuilt from this frame's touches, so an Ended or Canceled one drops
		// out and is gone from the next frame.
		m_held.Clear();
		foreach (var t in touches) if (t.Value.phase != TouchPhase.Ended && t.Value.phase != TouchPhase.Canceled) m_held[t.Key] = t.Value;
		if (TouchPlatform) Input.SetTouches(touches.Values);
		else
		{
			// Each touch sets the mouse position, already in bottom-left space from Press, so with
			// several touches the last one enumerated decides it.
			Input.SetTouches(new Touch[0]);
			foreach (Touch t in touches.Values)
			{
				Input.mousePosition = new Vector3(t.position.x, t.position.y, 0f);
				bool down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
				if (down != m_mouseHeld) Input.SetMouse(0, down);
				m_mouseHeld = down;
			}
		}
		// Clicks are queued on BeforeUpdate after the input above is set, rather than run now.
		foreach (string c in clicks) StandIn.BeforeUpdate.Add(() => Scenes.Click(c));
		StandIn.RunFrame();
		if (draws)
		{
			StandIn.Log("draws " + GUI.DrawList.Count);
			foreach (DrawItem d in GUI.DrawList) StandIn.Log("  " + d);
		}
		// A quit event still lets its frame run and print before the loop stops.
		return !quit;
	}

	void Press(Dictionary<int, Touch> touches, int id, TouchPhase phase, float x, float y)
	{
		// y is flipped to a bottom-left origin; a finger not held before has a zero delta, while
		// one held at (10,20) and pressed at (15,20) gets (5,0).
		var pos = new Vector2(x, Screen.height - y);
		Vector2 last = m_held.TryGetValue(id, out Touch prev) ? prev.position : pos;
		touches[id] = new Touch { fingerId = id, phase = phase, position = pos, deltaPosition = pos - last, deltaTime = StandIn.FrameStep };
	}
}
