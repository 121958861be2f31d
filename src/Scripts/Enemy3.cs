/*
 * An enemy that flies between random points near the player, stops, fires several rounds of
 * spawned weapon objects at a fixed interval, then moves on. Update cycles Roaming, SpeedDown,
 * Static, EndFire and SpeedUp. The FireWeapon coroutine creates the weapons and sets endOfFire
 * when it finishes, which releases the EndFire state.
 */
using UnityEngine;
using System.Collections;

public class Enemy3 : Enemy {
	public float roamingSpeedMin = 300f;
	public float roamingSpeedMax = 500f;
	public float roamingHoriDistanceMin = 1000f;
	public float roamingHoriDistanceMax = 1800f;
	public float roamingVertAngleMin = 5f;
	public float roamingVertAngleMax = 30f;
	public float speedUpTime = 0.5f;

	public GameObject weaponPrefab;
	public int minAttackRound = 1;
	public int maxAttackRound = 5;
	public float attackTimeInterval = 6f;
	public int minWeaponsPerRound = 2;
	public int maxWeaponsPerRound = 3;

	public enum Enemy3_Status {
		Roaming,
		SpeedUp,
		SpeedDown,
		Static,
		EndFire
	}
	
	private Vector3 nextDestination;
	private float nextSpeed;
	private float acceleration;
	private Vector3 curDir;
	private int attackRound;
	private float lastAttackTime;
	/// <summary>
	/// Reset to false each time a volley coroutine starts. EndFire therefore waits for the
	/// coroutine started by the last round.
	/// </summary>
	private bool endOfFire;
	private Enemy3_Status status;

	void Start() {
		transform.Rotate(new Vector3(0f, 90f, 0f));
		GetNextDestination();
		speed = nextSpeed;
		acceleration = nextSpeed / speedUpTime;
		status = Enemy3_Status.Roaming;
		attackStarted = true;
		// Backdating the last attack by half an interval lets the first round fire half an
		// interval sooner after the enemy first stops.
		lastAttackTime = Time.time - attackTimeInterval/2f;
	}

	void Update() {
		preUpdateStatus();

		if (Time.timeScale <= 0f) {
			return;
		}

		curDir = (nextDestination - transform.position);
		float distanceToDestination = curDir.magnitude;
		curDir.Normalize();
		if (status == Enemy3_Status.Roaming) {
			transform.Translate(speed * Time.deltaTime * curDir, Space.World);
			// This is the distance needed to slow linearly from speed to zero over speedUpTime.
			if (distanceToDestination < speed*speedUpTime/2f) {
				status = Enemy3_Status.SpeedDown;
			}
		}
		else if (status == Enemy3_Status.SpeedDown) {
			speed -= acceleration*Time.deltaTime;
			if (speed < 0.1f*nextSpeed) speed = 0.1f*nextSpeed;
			if (distanceToDestination > speed*Time.deltaTime) {
				transform.Translate(speed * Time.deltaTime * curDir, Space.World);
			}
			else {
				// The integer Random.Range excludes its max, so the +1 makes maxAttackRound
				// reachable.
				attackRound = Random.Range(minAttackRound, maxAttackRound+1);
				status = Enemy3_Status.Static;
			}
		}
		else if (status == Enemy3_Status.SpeedUp) {
			speed += acceleration*Time.deltaTime;
			if (speed > nextSpeed) {
				speed = nextSpeed;
				status = Enemy3_Status.Roaming;
			}
			transform.Translate(speed * Time.deltaTime * curDir, Space.World);
		}
		else if (status == Enemy3_Status.Static) {
			if (Time.time - lastAttackTime > attackTimeInterval) {
				lastAttackTime = Time.time;
				endOfFire = false;
				StartCoroutine(FireWeapon());
				attackRound--;
				if (attackRound == 0) {
					status = Enemy3_Status.EndFire;
				}
			}
		}
		else if (status == Enemy3_Status.EndFire) {
			if (endOfFire) {
				GetNextDestination();
				status = Enemy3_Status.SpeedUp;
			}
		}
		updateStatus();
	}

	private IEnumerator FireWeapon() {
		// The number of volleys, inclusive of maxWeaponsPerRound. Each volley spawns one weapon at
		// every fire position.
		int weaponRound = Random.Range(minWeaponsPerRound, maxWeaponsPerRound+1);
		float curFocusTime = focusTime;

		while (weaponRound > 0) {
			weaponRound--;
			for (int i=0; i<firePosition.Length; i++) {
				GameObject newWeapon = Instantiate(weaponPrefab, firePosition[i].position, firePosition[i].rotation) as GameObject;
				Enemy curEnemyScript = newWeapon.GetComponentInChildren<Enemy>();
				// Each weapon is initialised with this enemy's base and player, starts focused,
				// and is registered in the base's enemy list.
				curEnemyScript.Init(m_enemyBase, m_player, 0f, null);
				curEnemyScript.focusAtStart = true;
				curEnemyScript.focusTime = curFocusTime;
				m_enemyBase.EnemyList.Add(curEnemyScript);
			}
			// Each later volley gets a focus time shorter by the delay before it spawns. For
			// example, focusTime 3 and interval 0.5 give 3, 2.5 and 2.
			curFocusTime -= shootingInterval;
			yield return new WaitForSeconds(shootingInterval);
		}
		endOfFire = true;
	}

	private void GetNextDestination() {
		// Same placement as Enemy2: the player-to-enemy direction turned 45 degrees either way, at
		// a random distance from the world origin and a random elevation.
		float angle = (Quaternion.LookRotation(transform.position - m_player.transform.position) * Quaternion.AngleAxis(-90f, Vector3.up)).eulerAngles.y;
		int sign = Random.Range(0, 2) == 1 ? 1 : -1;
		angle += sign*45f;
		float roamingVertAngle = Random.Range(roamingVertAngleMin, roamingVertAngleMax);
		float distance = Random.Range(roamingHoriDistanceMin, roamingHoriDistanceMax);
		nextDestination.x = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
		nextDestination.z = distance * Mathf.Sin(-angle*Mathf.Deg2Rad);
		nextDestination.y = distance * Mathf.Tan(roamingVertAngle*Mathf.Deg2Rad);

		nextSpeed = Random.Range(roamingSpeedMin, roamingSpeedMax);
		acceleration = nextSpeed / speedUpTime;
	}

	public override Vector3 GetCurrentSpeed() {
		// Velocity is the current direction times the scalar speed.
		return curDir*speed;
	}
}
