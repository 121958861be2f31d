/*
 * An enemy that either crosses the scene once (PassThrough mode) or, in Normal mode, runs a state
 * machine that flies it between random points picked relative to the player. Between points it
 * hovers and shoots, or vanishes and reappears at the next point. Start chooses the first state,
 * and Update advances the current state once per frame. GetNextDestination fills the shared
 * nextDestination, nextSpeed, acceleration and nextRotation fields that Update then follows.
 * Enemies that start in Waiting keep circling at a longer range until StartAttacking switches them
 * to roaming once their waiting time has passed.
 */
using UnityEngine;

public class Enemy2 : Enemy {
	public float roamingSpeedMin = 50f;
	public float roamingSpeedMax = 100f;
	public float roamingHoriDistanceMin = 200f;
	public float roamingHoriDistanceMax = 500f;
	public float roamingVertAngleMin;
	public float roamingVertAngleMax = 30f;
	public float speedUpTime = 0.5f;
	public float maxSideUpAngle = 15f;
	public float sideUpSpeed = 60f;
	public float minStaticTime;
	public float maxStaticTime = 3f;
	public Transform rollingObject;
	public float rollingSpeed = 180f;

	public float spaceTransferProbability = 0.5f;
	public float minSpaceTransferTime = 3f;
	public float maxSpaceTransferTime = 6f;
	public float waitingDistanceMin = 900f;
	public float waitingDistanceMax = 1800f;
	public bool spaceTransferable;
	public ParticleSystem spaceTransferAnimation;
	public AudioSource transferSound;

	public enum Enemy2_Status {
		Waiting,
		Roaming,
		SpeedUp,
		SpeedDown,
		Static,
		SpaceTransfer,
		PassThrough
	}

	private float spaceTransferTime;
	private Vector3 nextDestination;
	private float nextSpeed;
	private float nextSideUpAngle;
	private Quaternion nextRotation;
	private float acceleration;
	private float curSideUpAngle;
	private float yAngle;
	private Vector3 curDir;
	private float staticTime;
	private float spaceTransferStartTime;

	/// <summary>
	/// Drives Update's branch. Only Normal mode reads it, since PassThrough takes its own path
	/// there.
	/// </summary>
	private Enemy2_Status status;

	void Start() {
		if (enemymode == EnemyMode.PassThrough) {
			status = Enemy2_Status.PassThrough;
			passThroughSpeed = Random.Range(passThroughSpeedMin, passThroughSpeedMax);
			// Starts below the origin, turns to face 180 degrees plus or minus a random offset,
			// then rolls by -5 to -39 degrees (the integer Random.Range excludes 40).
			transform.position = new Vector3(0f, -100f, 0f);
			float additionalAngle = Random.Range(passThroughAngleOffsetMin, passThroughAngleOffsetMax);
			int sign = Random.Range(0, 2);
			if (sign == 1) additionalAngle *= -1f;
			transform.Rotate(new Vector3(0f, 180f+additionalAngle, 0f));
			transform.Rotate(new Vector3(0f, 0f, -1f*Random.Range(5, 40)), Space.Self);
		}
		else {
			// A positive waiting time makes the enemy circle at the waiting distance instead of
			// attacking.
			if (m_waitingTime > 0f) {
				status = Enemy2_Status.Waiting;
				GetWaitingDestination();
			}
			else {
				GetRoamingDestination();
				attackStarted = true;
				if (spaceTransferable) {
					status = Enemy2_Status.SpaceTransfer;
					spaceTransferTime = Random.Range(minSpaceTransferTime, maxSpaceTransferTime);
					spaceTransferStartTime = Time.time;
					// It vanishes immediately at spawn with no particle or sound. The
					// SpaceTransfer branch of Update later places it at nextDestination.
					Disappear();
				}
				else {
					status = Enemy2_Status.Roaming;
				}
			}
			// Normal-mode enemies begin at full cruise speed with no SpeedUp phase.
			speed = nextSpeed;
			acceleration = nextSpeed / speedUpTime;
		}
	}
	
	void Update() {
		preUpdateStatus();

		// A paused game skips movement and updateStatus, but preUpdateStatus still runs.
		if (Time.timeScale <= 0f) {
			return;
		}

		if (enemymode == EnemyMode.Normal) {
			curDir = (nextDestination - transform.position);
			float distanceToDestination = curDir.magnitude;
			curDir.Normalize();
			if (status == Enemy2_Status.Roaming) {
				transform.Translate(speed * Time.deltaTime * curDir, Space.World);
				// speed*speedUpTime/2 is the distance covered while slowing linearly from speed to
				// zero over speedUpTime. For example, speed 80 and speedUpTime 0.5 give 20 units.
				if (distanceToDestination < speed*speedUpTime/2f) {
					status = Enemy2_Status.SpeedDown;
				}
			}
			else if (status == Enemy2_Status.SpeedDown) {
				speed -= acceleration*Time.deltaTime;
				// Speed is floored at 10% of cruise speed so the enemy always reaches the point
				// instead of stalling short of it.
				if (speed < 0.1f*nextSpeed) speed = 0.1f*nextSpeed;
				if (distanceToDestination > speed*Time.deltaTime) {
					transform.Translate(speed * Time.deltaTime * curDir, Space.World);
				}
				else {
					staticTime = Random.Range(minStaticTime, maxStaticTime);
					status = Enemy2_Status.Static;
					StartShooting();
				}
			}
			else if (status == Enemy2_Status.SpeedUp) {
				speed += acceleration*Time.deltaTime;
				if (speed > nextSpeed) {
					speed = nextSpeed;
					status = Enemy2_Status.Roaming;
				}
				transform.Translate(speed * Time.deltaTime * curDir, Space.World);
			}
			else if (status == Enemy2_Status.Static) {
				staticTime -= Time.deltaTime;
				if (staticTime < 0f) {
					StopShooting();
					GetRoamingDestination();
					bool spaceTransfer = false;
					// UFO_02 with the base flag always transfers, even when spaceTransferable is
					// false. Otherwise a transferable enemy transfers with probability
					// spaceTransferProbability.
					if (type == EnemyType.UFO_02 && m_enemyBase.ufo02AlwaysTransfer) {
						spaceTransfer = true;
					}
					else if (spaceTransferable) {
						spaceTransfer = Random.Range(0f, 1f) < spaceTransferProbability;
					}
					if (spaceTransfer) {
						status = Enemy2_Status.SpaceTransfer;
						spaceTransferStartTime = Time.time;
						spaceTransferTime = Random.Range(minSpaceTransferTime, maxSpaceTransferTime);
						spaceTransferAnimation.Emit(1);
						if (Config.GetInstance().soundOn) transferSound.Play();
						Disappear();
					}
					else {
						// SpeedUp starts from the slowed speed left by SpeedDown and accelerates
						// toward the new nextSpeed.
						status = Enemy2_Status.SpeedUp;
					}
				}
			}
			else if (status == Enemy2_Status.SpaceTransfer) {
				if (Time.time - spaceTransferStartTime > spaceTransferTime) {
					transform.position = nextDestination;
					spaceTransferAnimation.Emit(1);
					if (Config.GetInstance().soundOn) transferSound.Play();
					Appear();
					staticTime = Random.Range(minStaticTime, maxStaticTime);
					status = Enemy2_Status.Static;
					StartShooting();
				}
			}
			else if (status == Enemy2_Status.Waiting) {
				transform.Translate(speed * Time.deltaTime * curDir, Space.World);
				if (distanceToDestination < speed*speedUpTime/2f) {
					// A waiting enemy never stops. It keeps moving at one speed and picks a new
					// far point whenever it nears the current one.
					GetWaitingDestination();
				}
			}
			// Banks toward the tilt chosen for the current leg at sideUpSpeed degrees per second.
			// The deltaTime guard skips frames where no time has passed.
			if (Time.deltaTime > 0f) transform.rotation = Quaternion.RotateTowards(transform.rotation, nextRotation, sideUpSpeed*Time.deltaTime);
		}
		else {
			float distance = (m_player.transform.position - transform.position).magnitude;
			if (distance > passThroughDistance) {
				FlyAway();
			}
			else {
				// Translate defaults to local space, so the enemy moves along its own -x axis,
				// which was set by the rotations in Start.
				transform.Translate(-passThroughSpeed*Time.deltaTime*Vector3.right);
			}

		}
		rollingObject.Rotate(Vector3.forward, rollingSpeed*Time.deltaTime);

		updateStatus();
	}
	
	void GetNextDestination(float minDistance, float maxDistance) {
		// Yaw of the player-to-enemy direction minus 90. With the cos/-sin pair below, the offset
		// cancels, so the horizontal point lies along that direction turned by 45 degrees either
		// way, measured from the world origin.
		float angle = (Quaternion.LookRotation(transform.position - m_player.transform.position) * Quaternion.AngleAxis(-90f, Vector3.up)).eulerAngles.y;
		int sign = Random.Range(0, 2) == 1 ? 1 : -1;
		angle += sign*45f;
		float roamingVertAngle = Random.Range(roamingVertAngleMin, roamingVertAngleMax);
		float distance = Random.Range(minDistance, maxDistance);
		nextDestination.x = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
		nextDestination.z = distance * Mathf.Sin(-angle*Mathf.Deg2Rad);
		// Height rises with distance. For example, 300 units at 30 degrees gives about 173.
		nextDestination.y = distance * Mathf.Tan(roamingVertAngle*Mathf.Deg2Rad);

		nextSpeed = Random.Range(roamingSpeedMin, roamingSpeedMax);
		acceleration = nextSpeed / speedUpTime;
		Quaternion sideUpRotation = Quaternion.LookRotation(nextDestination - transform.position) * Quaternion.AngleAxis(-90f, Vector3.up);
		yAngle = sideUpRotation.eulerAngles.y;//get yAngle
		while (yAngle > 180f) yAngle -= 360f;
		if (yAngle > 90f) {
			yAngle = 180f - yAngle;
		}
		else if (yAngle < -90f) {
			yAngle = -180f - yAngle;
		}
		nextSideUpAngle = -1f*maxSideUpAngle*yAngle/90f;
		nextRotation = Quaternion.AngleAxis(nextSideUpAngle, Vector3.right);
	}
	
	void GetRoamingDestination() {
		GetNextDestination(roamingHoriDistanceMin, roamingHoriDistanceMax);
	}
	
	void GetWaitingDestination() {
		GetNextDestination(waitingDistanceMin, waitingDistanceMax);
	}

	public override bool StartAttacking() {
		// Returns true only for the first call made by a waiting enemy after m_waitingTime has
		// elapsed since it emerged.
		if (status == Enemy2_Status.Waiting) {
			if (Time.time - m_emergeTime > m_waitingTime) {
				GetRoamingDestination();
				status = Enemy2_Status.Roaming;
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

	public override Vector3 GetCurrentSpeed() {
		// Velocity is built from the last direction computed in Normal mode times the current
		// scalar speed.
		return curDir*speed;
	}
}
