using UnityEngine;

public class UmengOldUser : MonoBehaviour {
	
	private Config config;
	
	void Awake(){
		config = Config.GetInstance();
	}

	// Use this for initialization
	void Start () {	
		if(config.isOldUser) {
			Invoke("SendOldUser", 0.2f);
		}
	}
	
	void SendOldUser(){
		MyUmeng.LogEvent("OldUser");
		config.isOldUser = false;	// once a launch: Config lives as long as the program
	}
	
}
