using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Runs the host's scenes in a fresh data folder and steps frames with an input script.
public class Run
{
	public readonly string Data;
	int m_frame;
	public Run(string scene, RuntimePlatform platform = RuntimePlatform.Android, string data = null, bool freshConfig = true)
	{
		// Each run gets its own folder, so saves never leak between tests; passing an earlier
		// run's Data reopens that run's saves.
		Data = data ?? Path.Combine(Path.GetTempPath(), "aerialduel-test-" + Guid.NewGuid().ToString("N"));
		Application.platform = platform;
		StandIn.Output = null;
		// With freshConfig false, the singletons of the previous start stay alive and are shared
		// with this run.
		if (freshConfig) ForgetSingletons();
		Program.Start(scene, Data);
	}
	/// the game's singletons are created once per program start; a new run starts without them
	public static void ForgetSingletons()
	{
		// the old Config leaves the billing plug-in's events, as its ended program would
		object old = typeof(Config).GetField("singleton", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		// The old Config has to be disabled before its field is cleared, because afterwards
		// nothing reaches it to unhook its events.
		if (old != null) typeof(Config).GetMethod("OnDisable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(old, null);
		// Only static fields whose type is the class itself are cleared; other statics keep their
		// values and are reset by hand below.
		foreach (Type t in new[] { typeof(Config), typeof(MySocial), typeof(MOGAGamePad) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (f.FieldType == t) f.SetValue(null, null);
		// and the menus' static pad flags are as a new program has them
		GuiMainMenu.isGamePadMainMenuUpdate = true;
		GuiMainMenu.isGamePadSettingUpdate = PlayUI.isGamePadSettingUpdate = false;
	}
	/// Run frames; lines are input-script events with frame numbers relative to now (1 = next frame).
	public Run Frames(int n, params string[] lines)
	{
		// The offset is applied here: at m_frame 10, "2 tap 1 1" becomes "12 tap 1 1". Split keeps
		// the rest of the line whole, and a line with no space throws.
		var script = new InputScript(lines.Select(l => { string[] p = l.Split(' ', 2); return (int.Parse(p[0]) + m_frame) + " " + p[1]; }));
		// A quit ends the loop early, but m_frame still advances by the full n.
		for (int i = 1; i <= n && !StandIn.QuitRequested; ++i) script.Frame(m_frame + i);
		m_frame += n;
		return this;
	}
	public IEnumerable<string> Log { get { return StandIn.LogLines; } }
	public bool Logged(string part) { return StandIn.LogLines.Any(l => l.Contains(part)); }
	public List<DrawItem> Draws { get { return GUI.DrawList; } }
	public bool Drawn(string texture) { return GUI.DrawList.Any(d => d.what.StartsWith(texture)); }
	public DrawItem Draw(string texture) { return GUI.DrawList.First(d => d.what.StartsWith(texture)); }
	public static T Find<T>() where T : Component
	{
		// This returns the first match in StandIn.Objects order, or null when no object has T.
		foreach (GameObject go in StandIn.Objects) { T c = go.GetComponent<T>(); if (c != null) return c; }
		return null;
	}
	public static object Get(object o, string field)
	{
		// Passing a Type reads a static field. Base types are walked because GetField does not
		// return a base class's private fields.
		Type t = o as Type ?? o.GetType();
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f.GetValue(o is Type ? null : o);
		}
		throw new MissingFieldException(field);
	}
}
