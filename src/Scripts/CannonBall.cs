/*
 * Moves a projectile along its local negative Y axis each physics step and, after initTime
 * seconds, steers it toward the focus enemy. Within explosionDistance plus the enemy's radius, it
 * emits one explosion particle, calls ShotByMissile, hides and disables itself, and is destroyed a
 * second later. LoseFocus sends it straight on for five seconds.
 */
using UnityEngine;
using System.Collections;

public class CannonBall : MonoBehaviour {
	public Enemy focus;
	public ParticleSystem explosion;
	public float speed = 600.0f;
	public float initTime = 0.4f;
	public float turnRate = 1.0f;
	public float explosionDistance = 30.0f;

	private bool focused = false;

	void Start () {
		StartCoroutine(WaitAndFocus());
	}

	private IEnumerator WaitAndFocus() {
		yield return new WaitForSeconds(initTime);
		focused = true;
	}

	void FixedUpdate () {
		if (focus != null) {
			float distanceToFocus = (focus.transform.position - transform.position).magnitude;
			if (distanceToFocus < (explosionDistance + focus.radius)) {
				explosion.Emit(1);
				focus.ShotByMissile();
				enabled = false;
				GetComponent<Renderer>().enabled = false;
				GetComponent<Collider>().enabled = false;
				Destroy(gameObject, 1.0f);
			}
			else if (focused) {
				// The -90 degree turn about X maps local negative Y, the travel direction, onto
				// the forward axis that faces the enemy.
				Quaternion lookRotation = Quaternion.LookRotation(focus.transform.position - transform.position) * Quaternion.AngleAxis(-90.0f, Vector3.right);
				// A turnRate of 1 snaps straight onto the target each step; smaller values turn
				// only part way.
				transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, turnRate);
			}
			transform.Translate(0.0f, -speed * Time.fixedDeltaTime, 0.0f);
		}
		else {
			transform.Translate(0.0f, -speed * Time.fixedDeltaTime, 0.0f);
		}
	}

	public void LoseFocus() {
		focus = null;
		Destroy(gameObject, 5.0f);
	}
}
