using UnityEngine;

public sealed class MOGAGamePad {
	
	public MOGAController mController;
				
	private bool mFocused;
	
	public int connection;
	
	public int padVersion;
	
	public float axisX;
	public float axisY;
	public float axisZ;
	public float axisRZ;
	
	private int[] buttons;
	
	private bool[] isDowns;
	
	// keys released in this frame, and the frame the controller was last read
	private bool[] isUps;
	private int lastUpdateFrame = -1;
	
	private MOGAGamePad() {
		InitData();
	}
	
	//单例，线程安全
	private static MOGAGamePad instance = null;
	private static readonly object padlock = new object();

	public static MOGAGamePad Instance
	{
		get
		{
			lock (padlock)
			{
				if (instance==null)
				{
					instance = new MOGAGamePad();
				}
				return instance;
			}
		}
	}
	
	private void InitData()
	{
		
		buttons = new int[13];
		
		isDowns = new bool[13];
		
		isUps = new bool[13];
		
		mController = MOGAController.Instance;
		for (int i = 0; i < buttons.Length; ++i)
			buttons[i] = MOGAController.ACTION_UP;
	}
	
	private void ResetData()
	{
		for (int i = 0; i < isDowns.Length; ++i) {
			isDowns[i] = false;
			isUps[i] = false;
		}
	}
	
	// read the controller once a frame; later calls in the same frame keep what was read
	public void Update()
	{
		if (lastUpdateFrame == Time.frameCount)
			return;
		lastUpdateFrame = Time.frameCount;
		ResetData();
		
		connection = mController.GetState(MOGAController.STATE_CONNECTION);
		padVersion = mController.GetState(MOGAController.STATE_CURRENT_PRODUCT_VERSION);
		for (int i = 0; i < buttons.Length; ++i) {
			int state = mController.GetKeyCode(i);
			isDowns[i] = state == MOGAController.ACTION_DOWN && buttons[i] != MOGAController.ACTION_DOWN;
			isUps[i] = state != MOGAController.ACTION_DOWN && buttons[i] == MOGAController.ACTION_DOWN;
			buttons[i] = state;
		}
		axisX = mController.GetAxisValue(MOGAController.AXIS_X);
		axisY = mController.GetAxisValue(MOGAController.AXIS_Y);
		axisZ = mController.GetAxisValue(MOGAController.AXIS_Z);
		axisRZ = mController.GetAxisValue(MOGAController.AXIS_RZ);
	}
	
	public bool GetConnection()
	{
		return connection == MOGAController.ACTION_CONNECTED;
	}
	
	// the device counts MOGA Pocket as 0 and MOGA Pro as 1; the menus show 1 and 2
	public int GetPadVersion()
	{		
		return padVersion + 1;
	}
	
	// pressed in this frame
	public bool GetKey(MOGAKeyCode mogaKeyCode)
	{
		return isDowns[(int)mogaKeyCode];
	}
	
	// held down
	public bool GetKeyDown(MOGAKeyCode mogaKeyCode)
	{
		return buttons[(int)mogaKeyCode] == MOGAController.ACTION_DOWN;
	}
	
	// released in this frame
	public bool GetKeyUp(MOGAKeyCode mogaKeyCode)
	{
		return isUps[(int)mogaKeyCode];
	}
	
	private void OnApplicationFocus (bool focus) {
    }

    private void OnDestroy () {
    }

    private void resumeController () {
        if (this.mController != null) {
        }
    }

    private void pauseController () {
        if (this.mController != null) {
        }
    }
}
