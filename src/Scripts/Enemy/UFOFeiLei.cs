/*
 * Runs an enemy that sinks while hovering, optionally weaving along z. Once it falls below a
 * height limit or StartAttacking is called, it steers toward the player and flashes between red
 * and green materials. Start launches a delay coroutine whose focused flag gates the steering and
 * flashing. Inside explosionDistance it calls Die and damages the player, and its child object
 * spins about a random axis every frame.
 */
using UnityEngine;
using System.Collections;

public class UFOFeiLei : Enemy {

	public bool hovering = false;
	public float hoveringSpeed = 50f;
	public HoveringType hoveringType = HoveringType.Horizontal;
	public float hoveringShiftSpeed;
	public float hoveringShiftLength = 100f;
	/// <summary>
	/// Sign of the z drift, flipped each time the weave reaches a bound.
	/// </summary>
	private float hoveringDir = 1f;

	public float hoveringLimitY;

	public float feiLeiDamage = 1000f;

	public float turnRate= 1f;

	public float explosionDistance = 50f;

	public Material greenFeiLeiMat;
	public Material redFeiLeiMat;

	public Transform rollingObject;
	public float rollingSpeed = 180f;
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so this is 0, 1 or 2, picking the z, y or x
	/// spin axis below.
	/// </summary>
	private int rollType = 0;

	public GameObject feileiGlow;

	public float changeMatInterval = 0.5f;

	private bool focused = false;
	private float lastChangeMatTime = 0f;
	private bool redMat = false;


	private Vector3 initPos;

	// Use this for initialization
	void Start () {
		initPos = transform.position;
		rollType = Random.Range(0, 3);
		feileiGlow.active = false;
		StartCoroutine(WaitAndFocus());
	}

	/// <summary>
	/// Non-hovering enemies begin attacking right after the delay; hovering ones wait for the
	/// height limit or StartAttacking.
	/// </summary>
	IEnumerator WaitAndFocus () {
		yield return new WaitForSeconds(focusTime);
		focused = true;
		if(!hovering && enabled) {
			attackStarted = true;
			Glow();
		}
	}

	/// <summary>
	/// Resetting the timer makes the flashing start from a full red interval.
	/// </summary>
	private void Glow () {
		rollingObject.GetComponent<Renderer>().material = redFeiLeiMat;
		feileiGlow.active = true;
		redMat = true;
		lastChangeMatTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		float distToPlayer = (m_player.transform.position - transform.position).magnitude;
		if(distToPlayer < explosionDistance){
			Die();
			shootdown = false;

			m_player.ShotByEnemy(feiLeiDamage);
		} else if(hovering) {
			if(transform.position.y < hoveringLimitY){
				Glow();
				hovering = false;
				attackStarted = true;
				return;
			} else {
				if(hoveringType == HoveringType.Horizontal) {
					float newZ = transform.position.z + hoveringDir * hoveringShiftSpeed * Time.deltaTime;
					// Overshoot is reflected back inside the band; with initPos.z 0 and length
					// 100, newZ 53 becomes 47 and the drift turns negative.
					if(newZ - initPos.z > hoveringShiftLength / 2f){
						newZ -= 2 * (newZ - initPos.z - hoveringShiftLength / 2);
						hoveringDir = -1;
					} else if(newZ - initPos.z < - hoveringShiftLength / 2f){
						newZ -= 2 * (newZ - initPos.z + hoveringShiftLength / 2);
						hoveringDir = 1;
					}

					transform.position = new Vector3(transform.position.x, transform.position.y - hoveringSpeed * Time.deltaTime, newZ);
				} else {
					transform.position = new Vector3(transform.position.x, transform.position.y - hoveringSpeed * Time.deltaTime, transform.position.z);
				}
			}
		} else {

			if(focused) {
				// The extra -90° about up aims the local x axis at the player, matching Translate
				// along x.
				Quaternion targetRotation = Quaternion.LookRotation(m_player.transform.position - transform.position) * Quaternion.AngleAxis(-90, Vector3.up); 
				// turnRate is the Lerp fraction per frame: 1 snaps at once, smaller values turn
				// partway.
				transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, turnRate);
				transform.Translate(speed * Time.deltaTime, 0f, 0f);

				if(Time.time - lastChangeMatTime > changeMatInterval) {
					if(redMat) {
						rollingObject.GetComponent<Renderer>().material = greenFeiLeiMat;
						feileiGlow.active = false;
						lastChangeMatTime = Time.time;
						redMat = false;
					} else {
						rollingObject.GetComponent<Renderer>().material = redFeiLeiMat;
						feileiGlow.active = true;
						lastChangeMatTime = Time.time;
						redMat = true;
					}
				}
			} else {
				transform.Translate(speed * Time.deltaTime, 0f, 0f);
			}

			
			
		}

		if(rollType == 0){
			rollingObject.Rotate(Vector3.forward, rollingSpeed * Time.deltaTime);
		} else if(rollType == 1) {
			rollingObject.Rotate(Vector3.up, rollingSpeed * Time.deltaTime);
		} else {
			rollingObject.Rotate(Vector3.right, rollingSpeed * Time.deltaTime);
		}

	}


	/// <summary>
	/// True only when this call ends hovering.
	/// </summary>
	public override bool StartAttacking () {
		if (hovering) {
			Glow();
			hovering = false;
			attackStarted = true;
			return true;
		} else {
			return false;
		}
	}

	
}
