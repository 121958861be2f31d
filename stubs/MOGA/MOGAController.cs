// Stand-in for the MOGA game controller (the MOGA Pocket / Pro pad reached through its Android
// controller service). There is no device: the host plays it. It connects the pad with
// Connect, presses a key with Press (the key reads as down during the next frame only) or
// Hold, and moves a stick with SetAxis; the game reads the state through GetState,
// GetKeyCode and GetAxisValue. Disconnected (the default), no key is down and the axes are 0.
using UnityEngine;

public class MOGAController
{
	// GetState(state)
	public const int STATE_CONNECTION = 1;
	public const int STATE_CURRENT_PRODUCT_VERSION = 4;

	// GetState(STATE_CONNECTION)
	public const int ACTION_DISCONNECTED = 0;
	public const int ACTION_CONNECTED = 1;

	// GetKeyCode(key)
	public const int ACTION_DOWN = 0;
	public const int ACTION_UP = 1;

	// GetAxisValue(axis) / SetAxis(axis, value)
	public const int AXIS_X = 0;
	public const int AXIS_Y = 1;
	public const int AXIS_Z = 2;
	public const int AXIS_RZ = 3;

	// keys are 0..12, in the order of MOGAKeyCode
	public const int KEY_COUNT = 13;

	static MOGAController s_instance;

	public static MOGAController Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new MOGAController();
			return s_instance;
		}
	}

	bool m_connected;
	int m_version;
	readonly int[] m_pressedFrame = new int[KEY_COUNT];
	readonly bool[] m_held = new bool[KEY_COUNT];
	readonly float[] m_axes = new float[4];

	public MOGAController()
	{
		for (int i = 0; i < KEY_COUNT; i++)
			m_pressedFrame[i] = -1;
	}

	// version: the device's product version, 0 for MOGA Pocket, 1 for MOGA Pro
	public void Connect(int version)
	{
		m_connected = true;
		m_version = version;
		Debug.Log("MOGA: connected, version " + version);
	}

	public void Disconnect()
	{
		if (m_connected)
			Debug.Log("MOGA: disconnected");
		m_connected = false;
		for (int i = 0; i < KEY_COUNT; i++) {
			m_pressedFrame[i] = -1;
			m_held[i] = false;
		}
		for (int i = 0; i < m_axes.Length; i++)
			m_axes[i] = 0f;
	}

	public void Press(int key)
	{
		m_pressedFrame[key] = Time.frameCount + 1;
		Debug.Log("MOGA: press key " + key);
	}

	public void Hold(int key, bool down)
	{
		m_held[key] = down;
		Debug.Log("MOGA: key " + key + (down ? " down" : " up"));
	}

	public int GetState(int state)
	{
		if (state == STATE_CONNECTION)
			return m_connected ? ACTION_CONNECTED : ACTION_DISCONNECTED;
		if (state == STATE_CURRENT_PRODUCT_VERSION)
			return m_version;
		return 0;
	}

	public int GetKeyCode(int key)
	{
		if (m_connected && (m_held[key] || m_pressedFrame[key] == Time.frameCount))
			return ACTION_DOWN;
		return ACTION_UP;
	}

	public float GetAxisValue(int axis)
	{
		return m_connected ? m_axes[axis] : 0f;
	}

	public void SetAxis(int axis, float value)
	{
		m_axes[axis] = value;
	}
}
