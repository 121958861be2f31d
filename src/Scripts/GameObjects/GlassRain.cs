/*
 * Scrolls the normal-map texture offset continuously, speed texture units per second.
 */
using UnityEngine;

public class GlassRain : MonoBehaviour {

	public Vector2 speed = new Vector2(1.0f, 1.0f);

    void Update() {
		GetComponent<Renderer>().material.SetTextureOffset ("_BumpMap", speed * Time.time);
	}

}
