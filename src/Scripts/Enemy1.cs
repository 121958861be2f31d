/*
 * Steers one enemy plane with a state machine, moving it along its local -x nose. Start chooses a
 * straight pass-through run, a launch that holds its heading for focusTime, circling while it
 * waits, or a direct approach. Each Update sets a target rotation for the state and turns toward
 * it at turnRate: approach, fire inside attackAngle, break off near the player, then turn back or,
 * for a one-round group, leave and fly away once past. StartAttacking ends the wait, and each
 * frame runs between the base's preUpdateStatus and updateStatus.
 */
using UnityEngine;

// the WW2 planes (BF109 to GO229). The nose is the local -x axis, as in Enemy.GetCurrentSpeed.
public class Enemy1 : Enemy {
	private enum Enemy1_Status {
		Waiting,
		Launching,
		Approaching,
		Attacking,
		Turning,
		Leaving,
		PassThrough
	}

	public float turnRate = 60f;			//degrees per second
	public float attackAngle = 20f;			//open fire when the player is inside this cone
	public float breakDistance = 300f;		//break off the attack when this near
	public float minTurnAngle = 30f;		//break turn when no turn angles are given
	public float maxTurnAngle = 90f;
	public float maxClimbRate = 0.3f;
	public float waitingAngle = 20f;		//circle by aiming this far ahead

	private Enemy1_Status status;
	private Quaternion nextRotation;
	private Vector3 leaveDir;
	private float cruiseHeight;
	private float fireDistance;
	private float waitingRadius;
	private float waitingSign;

	void Start() {
		cruiseHeight = transform.position.y;
		// For example bulletSpeed 200 gives fireDistance 400, so with the default breakDistance
		// 300 a plane fires only between 400 and 300 units out and ends a turn beyond 600.
		fireDistance = bulletSpeed * 2f;	//bullets live 3 seconds

		if (enemymode == EnemyMode.PassThrough) {
			status = Enemy1_Status.PassThrough;
			passThroughSpeed = Random.Range(passThroughSpeedMin, passThroughSpeedMax);
			speed = passThroughSpeed;
			Vector3 target = m_player.transform.position + Random.Range(passThroughHeightMin, passThroughHeightMax) * Vector3.up;
			float additionalAngle = Random.Range(passThroughAngleOffsetMin, passThroughAngleOffsetMax);
			if (Random.Range(0, 2) == 1) additionalAngle *= -1f;
			// Update never turns a pass-through plane, so this random yaw offset to either side
			// fixes the whole line it flies.
			transform.rotation = Quaternion.AngleAxis(additionalAngle, Vector3.up) * FaceRotation(target - transform.position);
		}
		else if (focusAtStart) {
			//launched by another enemy: keep the launch heading for focusTime, then attack
			status = Enemy1_Status.Launching;
			attackStarted = true;
		}
		else if (m_waitingTime > 0f) {
			status = Enemy1_Status.Waiting;
			Vector3 offset = transform.position - m_player.transform.position;
			offset.y = 0f;
			waitingRadius = offset.magnitude;
			waitingSign = Random.Range(0, 2) == 1 ? 1f : -1f;
			transform.rotation = FaceRotation(GetWaitingTarget() - transform.position);
		}
		else {
			status = Enemy1_Status.Approaching;
			attackStarted = true;
			transform.rotation = FaceRotation(m_player.transform.position - transform.position);
		}
		nextRotation = transform.rotation;
	}

	void Update() {
		preUpdateStatus();

		if (Time.timeScale <= 0f) {
			return;
		}

		if (status == Enemy1_Status.Launching && Time.time - m_emergeTime > focusTime) {
			status = Enemy1_Status.Approaching;
		}

		Vector3 toPlayer = m_player.transform.position - transform.position;
		float distanceToPlayer = toPlayer.magnitude;

		if (status == Enemy1_Status.Waiting) {
			nextRotation = FaceRotation(GetWaitingTarget() - transform.position);
		}
		else if (status == Enemy1_Status.Approaching) {
			nextRotation = FaceRotation(toPlayer);
			if (distanceToPlayer < breakDistance) {
				//not lined up in time, go round again
				BreakOff();
				status = Enemy1_Status.Turning;
			}
			else if (distanceToPlayer < fireDistance && Vector3.Angle(Heading(), toPlayer) < attackAngle) {
				if (hide) Show();
				StartShooting();
				status = Enemy1_Status.Attacking;
			}
		}
		else if (status == Enemy1_Status.Attacking) {
			nextRotation = FaceRotation(toPlayer);
			if (distanceToPlayer < breakDistance) {
				StopShooting();
				if (m_enemyBase.allEnemyHide) Hide();
				BreakOff();
				m_turnCount++;
				if (m_enemyBase.allEnemy1AttackOneRound) {
					status = Enemy1_Status.Leaving;
					attackStarted = false;
				}
				else {
					status = Enemy1_Status.Turning;
				}
			}
		}
		else if (status == Enemy1_Status.Turning || status == Enemy1_Status.Leaving) {
			Vector3 dir = leaveDir;
			// leaveDir is a horizontal unit vector, so y acts as a slope back toward cruiseHeight:
			// 100 units low with fireDistance 400 gives 0.25, while 200 low gives 0.5, clamped to
			// 0.3.
			dir.y = Mathf.Clamp((cruiseHeight - transform.position.y) / fireDistance, -maxClimbRate, maxClimbRate);
			nextRotation = FaceRotation(dir);
			if (status == Enemy1_Status.Turning) {
				if (distanceToPlayer > 1.5f * fireDistance) {
					status = Enemy1_Status.Approaching;
				}
			}
			else if (PassedPlayer(toPlayer)) {
				FlyAway();
			}
		}
		else if (status == Enemy1_Status.PassThrough) {
			if (PassedPlayer(toPlayer)) {
				FlyAway();
			}
		}

		if (Time.deltaTime > 0f && status != Enemy1_Status.PassThrough && status != Enemy1_Status.Launching) {
			transform.rotation = Quaternion.RotateTowards(transform.rotation, nextRotation, turnRate * Time.deltaTime);
		}
		transform.Translate(-speed * Time.deltaTime * Vector3.right);

		updateStatus();
	}

	Vector3 Heading() {
		return transform.TransformDirection(-1, 0, 0);
	}

	Quaternion FaceRotation(Vector3 dir) {
		// LookRotation aims local +z at dir; the 90° yaw first maps local -x onto +z, so the nose
		// (-x) ends up facing dir.
		return Quaternion.LookRotation(dir) * Quaternion.AngleAxis(90f, Vector3.up);
	}

	bool PassedPlayer(Vector3 toPlayer) {
		return toPlayer.magnitude > passThroughDistance && Vector3.Angle(Heading(), toPlayer) > 90f;
	}

	Vector3 GetWaitingTarget() {
		Vector3 offset = transform.position - m_player.transform.position;
		// Takes the plane's bearing around the player in the xz plane, moves it waitingAngle
		// further in the waitingSign direction and returns that point on the waitingRadius circle
		// at cruiseHeight; chasing a point kept ahead makes the plane circle.
		float angle = Mathf.Atan2(offset.z, offset.x) + waitingSign * waitingAngle * Mathf.Deg2Rad;
		Vector3 target = m_player.transform.position;
		target.x += waitingRadius * Mathf.Cos(angle);
		target.z += waitingRadius * Mathf.Sin(angle);
		target.y = cruiseHeight;
		return target;
	}

	void BreakOff() {
		float turnAngle;
		// Scripted angles are used in order, one per break, indexed by m_turnCount; past their
		// end, or without them, a random minTurnAngle to maxTurnAngle to either side.
		if (m_turnAngles != null && m_turnCount < m_turnAngles.Length) {
			turnAngle = m_turnAngles[m_turnCount];
		}
		else {
			turnAngle = Random.Range(minTurnAngle, maxTurnAngle);
			if (Random.Range(0, 2) == 1) turnAngle *= -1f;
		}
		//heading turned about the up axis, level
		Vector3 heading = Heading();
		float cos = Mathf.Cos(turnAngle * Mathf.Deg2Rad);
		float sin = Mathf.Sin(turnAngle * Mathf.Deg2Rad);
		// Rotates the heading's x and z about the up axis as Unity's yaw does: heading (-1,0,0)
		// turned 90 gives (0,0,1).
		leaveDir = new Vector3(heading.x * cos + heading.z * sin, 0f, heading.z * cos - heading.x * sin);
		leaveDir.Normalize();
	}

	/// <summary>
	/// Only a Waiting plane whose m_waitingTime has passed since m_emergeTime switches to
	/// Approaching and returns true; every other call returns false.
	/// </summary>
	public override bool StartAttacking() {
		if (status == Enemy1_Status.Waiting) {
			if (Time.time - m_emergeTime > m_waitingTime) {
				status = Enemy1_Status.Approaching;
				attackStarted = true;
				return true;
			}
			return false;
		}
		return false;
	}

	public override bool IsAttacking() {
		return attackStarted;
	}
}
