// The scenes, as the Unity project's levels held them: which GameObjects and components each
// level has and which public fields point where. Unity's part only; no game logic lives here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// scene buttons that Unity's UI would wire to a method (`click NAME` in an input script)
	static readonly Dictionary<string, Action> s_buttons = new Dictionary<string, Action>();

	public static void Register()
	{
		StandIn.Scenes.Clear();
		s_buttons.Clear();
		Level("Loading", Loading);
		Level("Start", Start);
		Level("WarRoom", WarRoomLevel);
		Level("Play", Play);
		Level("Select", Select);
		Level("CreateKWFont", CreateKWFont);
	}

	/// `pad KEY [down|up]`, `pad connect [pocket|pro]`, `pad disconnect`, `pad axis X|Y|Z|RZ VALUE`
	public static void Pad(string[] p)
	{
		MOGAController pad = MOGAController.Instance;
		if (p[2] == "connect") pad.Connect(p.Length > 3 && p[3] == "pro" ? 1 : 0);
		else if (p[2] == "disconnect") pad.Disconnect();
		else if (p[2] == "axis") pad.SetAxis(Array.IndexOf(new[] { "X", "Y", "Z", "RZ" }, p[3]), float.Parse(p[4], System.Globalization.CultureInfo.InvariantCulture));
		else
		{
			int key = (int)Enum.Parse(typeof(MOGAKeyCode), p[2]);
			if (p.Length > 3) pad.Hold(key, p[3] == "down");
			else pad.Press(key);
		}
	}

	public static void Click(string name)
	{
		if (!s_buttons.TryGetValue(name, out Action a)) StandIn.Log("no button " + name + " in this scene");
		else if (!GameObject.Find(name)) StandIn.Log("button " + name + " is hidden");	// the button's object (Fill names it after the field) is inactive
		else a();
	}

	static void Loading()
	{
		MainCamera();
		new GameObject("GuiLoadingMain").AddComponent<GuiLoadingMain>();
	}

	static void Start()
	{
		MainCamera();
		Add<GlobalObject>("GlobalObject");
		Add<UmengOldUser>("UmengOldUser");
		var menu = Add<GuiMainMenu>("GuiMainMenu");
		Fill(menu);
		s_buttons["btnMission2"] = menu.OnButtonMission;
		s_buttons["btnEndless2"] = menu.OnButtonEndless;
		s_buttons["btnSetting2"] = menu.OnButtonSetting;
		s_buttons["btnMore2"] = menu.OnButtonMore;
	}

	// ---- helpers ----
	/// a level's builder; a new level starts with no scene buttons
	static void Level(string name, Action build) { StandIn.RegisterScene(name, () => { s_buttons.Clear(); build(); }); }
	static void MainCamera() { new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>(); }
	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
	/// A font atlas placeholder, large enough for the KW fonts' glyph tables.
	static Texture2D FontTexture(string name) { return new Texture2D(512, 256) { name = name }; }

	/// Fill the public engine-typed fields the scene left unset: a placeholder texture, an
	/// AudioSource or a child object named after the field, as the Inspector would have held them.
	static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) is UnityEngine.Object o && o) continue;
			Type t = f.FieldType;
			if (t == typeof(Texture) || t == typeof(Texture2D)) f.SetValue(c, f.Name.ToLower().Contains("font") ? FontTexture(f.Name) : new Texture2D(Placeholder.Width, Placeholder.Height) { name = f.Name });
			else if (t == typeof(AudioSource)) f.SetValue(c, Child(c.gameObject, f.Name).AddComponent<AudioSource>());
			else if (t == typeof(Transform)) f.SetValue(c, Child(c.gameObject, f.Name).transform);
			else if (t == typeof(GameObject)) f.SetValue(c, Child(c.gameObject, f.Name));
			else if (t == typeof(Material)) f.SetValue(c, new Material((Shader)null) { name = f.Name });
			else if (t == typeof(Font)) f.SetValue(c, new Font(f.Name));
		}
	}
}
