/*
 * Draws a health bar that faces the camera. While visible, it turns each frame to face the main
 * camera, scales with distance so it keeps a fixed apparent size, shortens the bar by the health
 * fraction and shifts it by the enemy's viewport position. isBoss must be set before Start, which
 * thickens boss bars and may swap their material.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour {

	//该transform为血条
	public Transform background;
	public Transform bar;
	public Material bigPlaneBarMat;
	private bool m_barVisible = false;
	private Vector3 barInitScale;
	private bool m_isBoss = false;

	public float sizeRatio = 1.0f;
	
	private float horiAngleByCamera = 5.0f;
	
	/// <summary>
	/// Fraction of full health, starting at 1. It scales the bar length directly, so 0 to 1 is the
	/// meaningful range.
	/// </summary>
	private float m_health = 1.0f;
	public float health {
        get {return m_health;}
        set {m_health = value;}
	}
	
	public bool barVisible {
		get { return m_barVisible; }
		// Toggles both bar objects; Update adjusts them only while this is true.
		set {
			m_barVisible = value; 
			background.gameObject.SetActive(value);
			bar.gameObject.SetActive(value);
		}
	}
	
	public bool isBoss {
		get { return m_isBoss; }
		set { m_isBoss = value; }
	}
	
	void Start () 
	{
		if(m_isBoss)
		{
			bar.localScale = new Vector3(bar.localScale.x, bar.localScale.y * 1.5f, bar.localScale.z);
			background.localScale = new Vector3(background.localScale.x, background.localScale.y * 1.5f, background.localScale.z);
			//设置中型飞机和boss的血条
			if (Config.GetInstance().endlessMode || Config.GetInstance().isTrainingMission)
			{
				if(!Config.GetInstance().CurrentSceneUseSpaceSkybox())
				{
					bar.GetComponent<Renderer>().material = bigPlaneBarMat;
				}
			}
		}
		// Captured after any boss thickening, so full health maps to the thickened size.
		barInitScale = bar.localScale;
		//一开始，血条不可见
		barVisible = false;
	}
	
	void Update () 
    {
		if (m_barVisible) 
        {
			Vector3 localPosInCameraCoord = transform.position - Camera.main.transform.position;
			transform.rotation = Camera.main.transform.rotation * Quaternion.AngleAxis(-90.0f, Vector3.forward) * Quaternion.AngleAxis(180.0f, Vector3.up);
			Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position) - new Vector3(0.5f,0.5f,0);
			float distance = localPosInCameraCoord.magnitude;
			// Width that spans 5 degrees either side at this distance. Example: at 100 units,
			// 2*100*tan(5°) gives about 17.5, times sizeRatio.
			float planeSizeInDist1 = 2 * distance * Mathf.Tan(horiAngleByCamera * Mathf.Deg2Rad) * sizeRatio;
			transform.localScale = new Vector3(planeSizeInDist1, planeSizeInDist1, 1);		//设置在屏幕上的血条的缩放大小
			float physicalRatio = 0.14f;
			// Health scales the bar's local y; for example, 0.5 halves it.
			bar.localScale = new Vector3(barInitScale.x, barInitScale.y * m_health, barInitScale.z); //physical bar
			// Offsets the bar in proportion to lost health and to the viewport position, and
			// pushes it forward with distance.
			bar.localPosition = new Vector3(-viewPos.y * 0.8f * physicalRatio, -viewPos.x*physicalRatio - 0.05f * barInitScale.y * (1 - m_health)/2.0f, 0.02f * distance);
		}
	}
}
