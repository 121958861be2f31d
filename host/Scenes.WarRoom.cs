// The WarRoom level: the war room controller, GlobalObject and the six-sided wall the missions
// or endless scenes are shown on. Unity's part only; no game logic lives here.
using UnityEngine;

public static partial class Scenes
{
	static void WarRoomLevel()
	{
		MainCamera();
		Add<GlobalObject>("GlobalObject");
		var room = Add<WarRoom>("WarRoom");
		// each face: a renderer with a self-illuminated material, a lock cover, shadows behind
		// the texts, the "completed" mark and the two text meshes
		var wall = new GameObject("Wall");
		room.wall = wall.transform;
		room.side = new GameObject[6]; room.sideCover = new GameObject[6]; room.sideCompleted = new GameObject[6];
		room.sideTitleShadow = new GameObject[6]; room.sideDescriptionShadow = new GameObject[6];
		room.title = new TextMesh[6]; room.description = new TextMesh[6];
		for (int i = 0; i < room.side.Length; i++)
		{
			// Faces step 60 degrees about up, starting at -60: face 0 sits at -60, face 1 at 0 and
			// face 5 at 240.
			GameObject side = room.side[i] = Child(wall, "Side" + i);
			side.transform.localRotation = Quaternion.AngleAxis((i - 1) * 60f, Vector3.up);
			// Each face gets its own material instance, not a shared one.
			side.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("WarRoomWall")) { name = "Side" + i };
			room.sideCover[i] = Child(side, "Cover");
			room.sideCompleted[i] = Child(side, "Completed");
			room.sideTitleShadow[i] = Child(side, "TitleShadow");
			room.sideDescriptionShadow[i] = Child(side, "DescriptionShadow");
			room.title[i] = Child(side, "Title").AddComponent<TextMesh>();
			room.description[i] = Child(side, "Description").AddComponent<TextMesh>();
		}
		// the audio sources, the gamepad frame and the two KW font textures
		Fill(room);
		// The ARMS and store panels stack their rows by the heights of these backgrounds; where
		// the art is missing, its placeholder gets a size that fits the rows laid out on it.
		foreach (var (path, w, h) in new[] { ("中-1", 700, 900), ("doublebounty", 700, 140), ("中-2", 700, 580), ("中-4", 700, 180),
			("中-3", 440, 100), ("store-上", 700, 120), ("store-中", 700, 100), ("store-下", 440, 100) })
		{
			var t = (Texture2D)Resources.Load("Image960/Equip/" + path, typeof(Texture2D));
			// Only a texture of exactly the placeholder size is resized; real art keeps its own
			// size.
			if (t.width == Placeholder.Width && t.height == Placeholder.Height) t.Resize(w, h);
		}
	}
}
