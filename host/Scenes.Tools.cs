// The developer scenes: `Select` (the scene/level and gun chooser, SelectScene) and
// `CreateKWFont` (the font tool that writes KWFont<Name>.png/.cs into the working folder).
using UnityEngine;

public static partial class Scenes
{
	static void Select()
	{
		MainCamera();
		Add<SelectScene>("SelectScene");
	}

	static void CreateKWFont()
	{
		MainCamera();
		// Arial Bold at the size of the game's KWFontarialbd (44 pixels a line)
		Add<CreateKWFont>("CreateKWFont").font = new Font("arialbd") { fontSize = 35 };
	}
}
