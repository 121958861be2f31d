// MOGA controller keys. The values index the 13-slot key arrays of MOGAGamePad.
public enum MOGAKeyCode {
	A = 0,
	B,
	X,
	Y,
	L1,
	L2,
	R1,
	R2,
	Start,
	Up,
	Down,
	Left,
	Right		// 12
}

// Direction of a selection-frame move in the MOGA menus.
public enum MOGAMove {
	Up,
	Down,
	Left,
	Right
}
