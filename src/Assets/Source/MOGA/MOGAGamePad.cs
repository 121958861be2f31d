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
	
	private MOGAGamePad() {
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
				
	}
	
	private void ResetData()
	{
	}
	
	public void Update()
	{
		ResetData();
	}
	
	public bool GetConnection()
	{
		return false;
	}
	
	public int GetPadVersion()
	{		
		return -1;
	}
	
	public bool GetKey(MOGAKeyCode mogaKeyCode)
	{
		return false;
	}
	
	public bool GetKeyDown(MOGAKeyCode mogaKeyCode)
	{
		return false;
	}
	
	public bool GetKeyUp(MOGAKeyCode mogaKeyCode)
	{
		return false;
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
