/*
 * Publishes the last-awakened component through a static accessor, set in Awake and never cleared.
 */
using UnityEngine;

public class GlobalObject : MonoBehaviour {
	
	private static GlobalObject _instance;
	
	public static GlobalObject instance {
		get { return _instance;}
	}
	
	void Awake() {
		_instance = this;
	}
	
	void Start () {
	}
	
	void Update()
    {
	}
	
    void OnApplicationPause(bool pauseStatus)
    {
    }
}
