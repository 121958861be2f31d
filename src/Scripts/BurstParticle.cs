/*
 * Scrolls the material's main texture offset every physics step along speed, adding a fresh random
 * jitter each step.
 */
using UnityEngine;

public class BurstParticle : MonoBehaviour {
	public Vector2 speed = new Vector2(0.0f, -1.0f);
	public float rndSpeed = 1.0f;

	private Renderer render;
	private Vector2 uv;

	void Start () {
		render = GetComponent<Renderer>();
	}

	void FixedUpdate () {
		uv += (speed * Time.fixedDeltaTime);
		// Jitter isn't added to uv, so drift stays steady.
		render.sharedMaterial.SetTextureOffset("_MainTex", uv + (rndSpeed * Random.insideUnitCircle));
	}
}
