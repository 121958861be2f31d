using UnityEngine;

public class MOGABase : MonoBehaviour {

	public PlayUI playUI;
	
	//1.初始化mogaGamePad
	protected MOGAGamePad mogaGamePad;
	
	protected bool m_isUpdate = false;
	// the frame isUpdate was switched on: the key that opened the panel is not read by it again
	int m_isUpdateFrame = -1;
	public bool isUpdate{
		get{
			return m_isUpdate && m_isUpdateFrame != Time.frameCount;
		}
		set{
			if(value && !m_isUpdate)
				m_isUpdateFrame = Time.frameCount;
			m_isUpdate = value;
		}
	}
	
	protected virtual void Awake(){
		mogaGamePad = MOGAGamePad.Instance;
	}
	
	protected virtual void Update(){
	}
}
