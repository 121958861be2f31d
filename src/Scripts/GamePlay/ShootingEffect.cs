/*
 * Toggles gun effects: Shoot switches fire and spark particle emission and, when true, arms a flag
 * that Update turns into one frame of visible bullet trails.
 */
using UnityEngine;

public class ShootingEffect : MonoBehaviour {
	public GameObject[] gunBarrels;
	public GameObject[] bulletTrails;
	public ParticleEmitter[] gunFire;
	public ParticleEmitter[] spark;
	public GameObject[] heatWave;

	void Start(){
		Shoot (false);
	}	

	public void SetFirePos(Vector3 leftPos, Vector3 rightPos){
		gunBarrels [0].transform.position = leftPos;
		gunBarrels [1].transform.position = rightPos;
	}

	bool bulletTrailActive;

	public void Shoot(bool b){
		
		// Only true sets the flag; Shoot(false) leaves an already armed trail frame pending.
		if (b) {
			bulletTrailActive = true;
		}

		for(int i=0; i<gunFire.Length; i++){
			gunFire[i].emit = b;
		}

		for(int i=0; i<spark.Length; i++){
			spark[i].emit = b;
		}
	}

	public void EnableHeatWave(bool enable){
		for(int i=0; i<heatWave.Length; i++){
			heatWave[i].SetActive(enable);
		}
	}

	void Update () {
		if (bulletTrailActive) {
			bulletTrails[0].SetActive(true);
			bulletTrails[1].SetActive(true);
			// Clearing here keeps trails on one frame per Shoot(true); calling it every frame
			// keeps them visible.
			bulletTrailActive = false;
		} else {
			bulletTrails[0].SetActive(false);
			bulletTrails[1].SetActive(false);	
		}
	}
}
