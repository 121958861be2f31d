using UnityEngine;

public class MOGABase : MonoBehaviour {

	public PlayUI playUI;
	
	//1.初始化mogaGamePad
	protected MOGAGamePad mogaGamePad;
	
	protected bool m_isUpdate = false;
	public bool isUpdate{
		get{
			return m_isUpdate;
		}
		set{
			m_isUpdate = value;
		}
	}
	
	protected virtual void Awake(){
		mogaGamePad = MOGAGamePad.Instance;
	}
	
	protected virtual void Update(){
	}
}
