/*
 * Slows game time for a set real-time span and eases it back to full speed along the curve. Slow
 * starts the effect and Update advances it each frame until the end time passes.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
	static TimeManager instance; 
	float slowRate;
	float defaultFixedDeltaTime;
	float slowTime;
	float beginSlowTime;
	public AnimationCurve curve;

	public static TimeManager Instance(){
		return instance;
	}

	void Start () {
		instance = this;
		defaultFixedDeltaTime = Time.fixedDeltaTime;
	}

	public void Slow(float rate, float time){
		// A new slow is ignored while one is running.
		if (Time.timeScale != 1)
			return;

		slowRate = rate;
		slowTime = Time.realtimeSinceStartup + time;
		beginSlowTime = Time.realtimeSinceStartup;
		Time.timeScale = rate;
		// The physics step shrinks with the time scale, so physics still updates smoothly.
		Time.fixedDeltaTime = defaultFixedDeltaTime * rate;
	}

	void Update () {
		if (Time.timeScale != 1) {
			if(slowTime < Time.realtimeSinceStartup){
				Time.timeScale = 1f;
				Time.fixedDeltaTime = defaultFixedDeltaTime;
			}else{
				// Elapsed fraction 0..1 feeds the curve; for rate 0.2 and a curve value of 0.5,
				// the scale is 0.6.
				float tmpRate = Mathf.Lerp(slowRate, 1f, curve.Evaluate((Time.realtimeSinceStartup - beginSlowTime)/(slowTime - beginSlowTime)));
				Time.timeScale = tmpRate;
				Time.fixedDeltaTime = defaultFixedDeltaTime * tmpRate;
			}
		}
	}
}
