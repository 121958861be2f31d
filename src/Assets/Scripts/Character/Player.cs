/*
 * Drives the player's turret aircraft: it sways the body, tracks health, manages gun heat and
 * firing on each physics step, and launches missiles at the enemies nearest the aim point. Start
 * reads settings from the Config singleton, spawns one gun prefab under the space or normal
 * holder, then calls RestartLevel to reset health, heat and flags. Outside code toggles firing
 * with StartShooting and StopShooting, and reports hits and repairs through ShotByEnemy and
 * Repair. FixedUpdate reads that shooting flag and the heat state to decide whether a volley is
 * fired. Heat runs in two opposite modes chosen by CurrentSceneUseSpaceSkybox(): a charge that
 * drains per shot and refills, or a heat that rises per shot and cools.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

	public float maxBumpRotatePeriod = 10;		// 飞机震动最大周期
	public float maxBumpAngular = 3;			// 飞机震动最大角度
	
	public float speed = 100;		// 飞机移动速度

	private float bumpAngleFactorX = 0;		// x轴旋转角系数

	private float bumpAngleFactorZ = 0;		// z轴旋转角系数

	public EnemyBase enemyBase;

	public float maxHealth;								
	private float m_health;
	private bool m_shootDown = false;
	private bool m_enemyEndOfShoot = false;

	public GameObject gunJointBody;
	public GameObject normalGunHolder;
	public GameObject spaceGunHolder;
	/// <summary>
	/// Indexed by the same gun type number as gunPositions, either gunType or config.spaceGunType.
	/// </summary>
	public GameObject[] gunPrefab;

	public Light fireLight;

	public ShootingEffect shootingEffect;
	public ShootingEffect spaceGunShootingEffect;

	public float gunShockRate = 50;

	/// <summary>
	/// Local position of each gun type under its holder, indexed like gunPrefab; four entries, so
	/// any gun type used must be 0 to 3.
	/// </summary>
	private Vector3[] gunPositions = new Vector3[]{new Vector3(-3.166f, -0.276f, 8.645f),
											       new Vector3(-3.5f, -0.28f, 8.347f),
											       new Vector3(-3.74f, -0.38f, 8.46f),
												   new Vector3(-2.6f, -0.123f, 0.984f)};			// 炮台炮管位置

	public GameObject bullet;
	public GameObject spaceGunBullet;
	public float bulletLifeTime = 5;
	public float shootDelay = 0.1f;			// 子弹打出的延时

	public float shootDirRandomRate = 10;

	public GameObject missile;

	public Transform missileFirePos;

	public float missileSpeed = 800;

	public AudioSource missileFireSound;
	public AudioSource repairSound;

	private float bulletSpeed = 1000;		// 子弹速度

	/// <summary>
	/// Half the bullet mesh's height along its local y, times its scale; space bullets are spawned
	/// this far ahead along the aim so they start in front of the barrel.
	/// </summary>
	private float bulletLength;
	/// <summary>
	/// In normal scenes this rises by gunHeatRate per volley, falls over time and is clamped at 0.
	/// In space scenes it is a charge that falls per volley and refills, clamped at
	/// config.gunHeatLimitation.
	/// </summary>
	private float m_gunHeat;							// 枪管温度
	private bool m_gunOverHeat = false;					// 枪管过热
	private int gunType;								// 武器类型
	private float gunHeatRate = 3;
	private float gunCoolRate = 3.5f;

	private Gun curGun;

	private Vector2 screenMid;

	/// <summary>
	/// Starts far in the past so the first volley is never held back by shootDelay.
	/// </summary>
	private float lastShootTime = -1000;

	private bool boolShooting = false;


	public GameObject antiaircraft;

	public float maxAntiaircraftTime = 4;		// 防空炮战时间

	public AudioSource antiaircraftSound;

	private float antiaircraftFireTime = 0;		// 防空炮开火时间

	public GameObject photo;

	private Config config;

	private float levelStartTime;

	public void StartShooting() {
		boolShooting = true;
	}

	public void StopShooting() {
		boolShooting = false;
		if (curGun != null) {
			curGun.Shoot(false);
		}
		
	}

	public bool shootDown {
		get { return m_shootDown; }
		set { m_shootDown = value; }
	}

	public float health {
		get { return m_health; }
	}

	public bool enemyEndOfShoot {
		get { return m_enemyEndOfShoot; }
		set { m_enemyEndOfShoot = value; }
	}

	public float gunHeat {
		get { return m_gunHeat; }
	}

	public bool gunOverHeat {
		get { return m_gunOverHeat;}
	}

	/// <summary>
	/// Compares against half the limit in both heat modes, so in space scenes it means more than
	/// half the charge remains.
	/// </summary>
	public bool gunHalfHeat {
		get { return m_gunHeat > config.gunHeatLimitation / 2; }
	}

	// Use this for initialization
	void Start () {
		config = Config.GetInstance();

		// Pixel centre of the screen; aiming rays for bullets and missiles are cast through this
		// point.
		screenMid = new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2);

		// 获取子弹高度
		bulletLength = bullet.GetComponent<MeshFilter>().sharedMesh.bounds.extents.y * bullet.transform.localScale.y; 

		if (config.isTrainingMission) {
			gunType = 0;
			gunHeatRate = config.GetTrainingMissionGunHeatRate();
			gunCoolRate = config.GetGunBarrelCoolingSpeed(gunType, 0);
			bulletSpeed = config.GetBulletSpeed(gunType, 0);
		}
		else {
			gunType = config.m_gunType;		// 获取当前武器类型
			gunHeatRate = config.GetCurrentGunHeatRate();
			gunCoolRate = config.GetCurrentGunBarrelCoolingSpeed();
			bulletSpeed = config.GetCurrentBulletSpeed();
		}	
		// Replaces the inspector value with the time needed to cover the camera's far clip
		// distance at bulletSpeed, e.g. far 5000 and speed 1000 give 5 seconds.
		bulletLifeTime = Camera.main.far / bulletSpeed;
		

		
		// Space scenes always use config.spaceGunType. Otherwise a gun is spawned only when
		// gunType < maxGunTypes - 1; if neither applies, curGun stays null and FixedUpdate returns
		// at once.
		if (config.CurrentSceneUseSpaceSkybox()) {
			GameObject gunObj = Instantiate(gunPrefab[config.spaceGunType], gunPositions[config.spaceGunType], transform.rotation) as GameObject;
			gunObj.transform.parent = spaceGunHolder.transform;
			gunObj.transform.localPosition = gunPositions[config.spaceGunType];
			// The gun hangs on a joint to gunJointBody and stays kinematic until firing releases
			// it so the random shake forces can move it.
			gunObj.GetComponent<ConfigurableJoint>().connectedBody = gunJointBody.GetComponent<Rigidbody>();
			curGun = gunObj.GetComponent<Gun>();
			curGun.GetComponent<Rigidbody>().isKinematic = true;

			spaceGunShootingEffect.SetFirePos(curGun.bulletFirePos[0].position, curGun.bulletFirePos[1].position);
		}
		else if (gunType < config.maxGunTypes - 1) {
			GameObject gunObj = Instantiate(gunPrefab[gunType], gunPositions[gunType], transform.rotation) as GameObject;
			gunObj.transform.parent = normalGunHolder.transform;
			gunObj.transform.localPosition = gunPositions[gunType];
			gunObj.GetComponent<ConfigurableJoint>().connectedBody = gunJointBody.GetComponent<Rigidbody>();
			curGun = gunObj.GetComponent<Gun>();
			curGun.GetComponent<Rigidbody>().isKinematic = true;
			
			shootingEffect.SetFirePos(curGun.bulletFirePos[0].position, curGun.bulletFirePos[1].position);
		}

		// RestartLevel runs after the gun is spawned because it reinitialises curGun when one
		// exists.
		UpdateTurretPhoto();
		RestartLevel();
	}

	/// <summary>
	/// Sets the active flag on obj and then recursively on every descendant, depth first.
	/// </summary>
	void ActiveObject(Transform obj, bool active) {
		obj.gameObject.active = active;
		int childCount = obj.GetChildCount();
		for (int i = 0; i < childCount; i++) {
			Transform child = obj.GetChild(i);
			ActiveObject(child, active);
		}
	}

	void UpdateTurretPhoto() {
		photo.GetComponent<Renderer>().material.SetTexture("_MainTex", config.imgUserPhoto);
	}

	public void RestartLevel() {

		if (config.isTrainingMission) {
			maxHealth = config.playerHealth[0];
		} 
		else {
			maxHealth = config.GetInitPlayerHP();
		}
		// A positive playerInitHealth from enemyBase overrides the full maxHealth as the starting
		// health.
		if (enemyBase.playerInitHealth > 0) {
			m_health = enemyBase.playerInitHealth;
		}
		else {
			m_health = maxHealth;
		}

		m_shootDown = false;
		levelStartTime = Time.time;

		// Angular frequency giving one sway cycle per maxBumpRotatePeriod seconds, e.g. 10 s gives
		// about 0.628 rad/s; Z uses 0.9 of it so the two axes drift out of phase.
		bumpAngleFactorX = 2 * Mathf.PI / maxBumpRotatePeriod;
		bumpAngleFactorZ = 0.9f * bumpAngleFactorX;
		boolShooting = false;
		m_gunOverHeat = false;

		// A damaged cooler replaces both rates with enemyBase's values for the rest of this
		// object's life.
		if (enemyBase.gunCoolerDamaged) {
			gunHeatRate = enemyBase.coolerDamagedHeatRate;
			gunCoolRate = enemyBase.coolerDamagedCoolingSpeed;
		}

		// Space scenes start with a full charge; normal scenes start cold.
		if (config.CurrentSceneUseSpaceSkybox()) {
			m_gunHeat = config.gunHeatLimitation;
		}
		else {
			m_gunHeat = 0;
		}
		
		if (curGun != null) {
			curGun.GetComponent<Rigidbody>().isKinematic = true;
			curGun.Init();

		}
	}

	public bool Wounded() {
		// True only when more than 10 below max, e.g. max 1000: health 989 is wounded, 990 is not.
		return m_health < maxHealth - 10;
	}

	public void Repair(float hp) {
		m_health = Mathf.Min(maxHealth, m_health + hp);
		if (config.soundOn) {
			repairSound.Play();
		}
	}

	public void ShotByEnemy(float damage) {
		m_health -= damage;
		// In training, health is floored at 500, so the game-over branch below cannot run there.
		if (config.isTrainingMission && m_health < 500) {
			m_health = 500;
		}
		if (m_health <= 0) {
			enemyBase.GameOver ();
			m_shootDown = true;
			return;
		}
	}

	// 枪管后坐力
	private void FixedUpdate() {
		if (curGun == null) {
			return;
		}

		// Space mode refills the charge at gunCoolRate while the trigger is held, 2x when idle
		// with a damaged cooler, 4x when idle otherwise. An overheat (empty charge) clears once
		// the charge passes 10% of the limit.
		if (config.CurrentSceneUseSpaceSkybox()) {
			if (boolShooting){
				m_gunHeat += gunCoolRate * Time.fixedDeltaTime;
			}
			else if (enemyBase.gunCoolerDamaged) {
				m_gunHeat += 2 * gunCoolRate * Time.fixedDeltaTime;
			}
			else {
				m_gunHeat += 4 * gunCoolRate * Time.fixedDeltaTime;
			}
			m_gunHeat = Mathf.Min(m_gunHeat, config.gunHeatLimitation);

			if (m_gunOverHeat && m_gunHeat > 0.1f * config.gunHeatLimitation) {
				m_gunOverHeat = false;
			}

		}
		else {
			// Normal mode cools at gunCoolRate while the trigger is held and 4x when idle. An
			// overheat clears only below 90% of the limit, e.g. limit 100 means it stays locked
			// until heat drops under 90.
			if (boolShooting){
				m_gunHeat -= gunCoolRate * Time.fixedDeltaTime;
			}
			else { 
				m_gunHeat -= 4 * gunCoolRate * Time.fixedDeltaTime;
			}
			m_gunHeat = Mathf.Max(0, m_gunHeat);

			if (m_gunOverHeat && m_gunHeat < 0.9f * config.gunHeatLimitation) {
				m_gunOverHeat = false;
			}
		}

		// Overheat blocks firing even with the trigger held; this branch then also does the shake
		// and muzzle handling.
		if (boolShooting && !m_gunOverHeat) {
			if (config.CurrentSceneUseSpaceSkybox()) {

				if (Time.time - lastShootTime < shootDelay){
					return;
				}

				// Space shots aim exactly through the screen centre with no jitter.
				Ray ray = Camera.main.ScreenPointToRay(screenMid);
				Vector3 dir = ray.direction;
				// One bullet per barrel; the second is rolled 180 degrees about its forward axis.
				for (int i = 0; i < 2; ++i) {
					GameObject bulletObj = Instantiate(spaceGunBullet, 
				                 curGun.bulletFirePos[i].position + dir * bulletLength, 
				                 Quaternion.LookRotation(dir) * Quaternion.AngleAxis(i * 180, Vector3.forward)) as GameObject;
					bulletObj.GetComponent<Rigidbody>().AddForce(dir * bulletSpeed, ForceMode.Impulse);				
					Destroy(bulletObj, bulletLifeTime);
				}
				// Each volley drains gunHeatRate; going below zero sets overheat until the refill
				// passes 10%.
				m_gunHeat -= gunHeatRate;
				if (m_gunHeat < 0) {
					m_gunOverHeat = true;
				}

				spaceGunShootingEffect.Shoot(true);

			}
			else {
				// Camera and gun are shaken on every fixed step while firing, including steps
				// between volleys; the gun is made non-kinematic so the force moves it.
				Camera.main.GetComponent<Rigidbody>().AddForce(
					Random.insideUnitSphere * gunShockRate, ForceMode.VelocityChange);
				curGun.GetComponent<Rigidbody>().isKinematic = false;
				curGun.GetComponent<Rigidbody>().AddForce(
					Random.insideUnitSphere * gunShockRate, ForceMode.VelocityChange);
				
				
				// Between volleys the fire light is switched off, so it flickers once per
				// shootDelay.
				if (Time.time - lastShootTime < shootDelay){
					fireLight.enabled = false;
					return;
				}

				fireLight.enabled = true;
				fireLight.intensity = 8;

				// Aim is jittered up to 3 pixels around the screen centre.
				Ray ray = Camera.main.ScreenPointToRay(screenMid + Random.insideUnitCircle * 3);
				Vector3 dir = ray.direction;
				
				for (int i = 0; i < 2; ++i) {
					GameObject bulletObj = Instantiate(bullet, 
				                 curGun.bulletFirePos[i].position, 
				                 Quaternion.LookRotation(dir) * Quaternion.AngleAxis(i * 180, Vector3.forward)) as GameObject;
					bulletObj.GetComponent<Rigidbody>().AddForce(dir * bulletSpeed, ForceMode.Impulse);				
					Destroy(bulletObj, bulletLifeTime);
				}
				
				// Each volley adds gunHeatRate; passing the limit sets overheat until heat falls
				// below 90%.
				m_gunHeat += gunHeatRate;
				if (m_gunHeat > config.gunHeatLimitation) {
					m_gunOverHeat = true;
				}

				shootingEffect.Shoot(true);	
			}
			
			curGun.Shoot(true);
			// Updated only when a volley actually fires, so shootDelay and the 0.3 s shake window
			// count from the last real volley.
			lastShootTime = Time.time;

		}
		else {
			if (config.CurrentSceneUseSpaceSkybox()) {
				spaceGunShootingEffect.Shoot(false);
			}
			else {
				shootingEffect.Shoot(false);
			}
			curGun.Shoot(false);
			fireLight.intensity = 0;
			// After firing stops, the gun keeps shaking until 0.3 s after the last volley, then is
			// made kinematic again to settle.
			if (Time.time - lastShootTime < 0.3) { 	// 枪的后坐力也完成后取消枪的抖动
				curGun.GetComponent<Rigidbody>().AddForce(
				Random.insideUnitSphere * gunShockRate, ForceMode.VelocityChange);

			}
			else {
				curGun.GetComponent<Rigidbody>().isKinematic = true;
			}

		}

		if(!config.CurrentSceneUseSpaceSkybox()) {
			// Passes heat as a 0..1 fraction of the limit; normal-mode heat is never negative, so
			// the ratio cannot go below 0.
			curGun.HeatUp(Mathf.Min(m_gunHeat, config.gunHeatLimitation) / config.gunHeatLimitation);

			shootingEffect.EnableHeatWave(m_gunHeat > config.gunHeatWaveLimit);
		}

	}
	
	// Update is called once per frame
	
	void Update () {

		// 暂停时不执行
		if (Time.timeScale <= 0) {
			return;
		}


		// 飞机轻微上下震动
		float t = Time.time - levelStartTime;
		// Sway is two sine waves of amplitude maxBumpAngular degrees, timed from level start so
		// each restart begins at zero angle.
		float rotateAngleX = maxBumpAngular * Mathf.Sin(t * bumpAngleFactorX);
		float rotateAngleZ = maxBumpAngular * Mathf.Sin(t * bumpAngleFactorZ);

		transform.rotation = Quaternion.AngleAxis(rotateAngleX, Vector3.right) *
			Quaternion.AngleAxis(rotateAngleZ, Vector3.forward);

		// 防空炮开火计时
		if (antiaircraft.active) {
			antiaircraftFireTime += Time.deltaTime;
			if (antiaircraftFireTime > maxAntiaircraftTime) {
				antiaircraft.active = false;
				if (antiaircraftSound.isPlaying) {
					antiaircraftSound.Stop();
				}
			}
		}


		// 改变照片
		if (config.turretPhotoChanged) {
			// The Config flag is cleared after refreshing, so each change re-applies the photo
			// once.
			UpdateTurretPhoto();
			config.turretPhotoChanged = false;
		}
	}

	public void OnFireAntiaircraft() {
		antiaircraft.active = true;
		antiaircraftFireTime = 0;
		if (config.soundOn) {
			antiaircraftSound.Play();
		}
	}

	// 开火导弹, 返回一个标志是否发射成功
	public bool OnFireMissile() {
		// Returns false without firing when no enemies exist; otherwise the volley runs as a
		// coroutine over later frames.
		if (enemyBase.EnemyList.Count > 0) {
			StartCoroutine(FireMissile());
			return true;
		}
		return false;
	}

	private IEnumerator FireMissile() {
		ArrayList enemyList = enemyBase.EnemyList;
		Ray ray = Camera.main.ScreenPointToRay(screenMid);
		Vector3 dir = ray.direction;
		// 敌机的排序方式
		int n = config.m_missileSlots + 1;		// 容纳最近的n个
		Enemy[] target = new Enemy[n];
		
		float[] targetAngle = new float[n];
		// 记录导弹攻击目标的数量
		int targetNum = 0;
		// 遍历敌机
		foreach(Enemy e in enemyList) {
			Vector3 enemyDir = e.transform.position - Camera.main.transform.position;
			float angle = Vector3.Angle(dir, enemyDir);
			int i = 0;
			// Example with n = 2 and angles 30, 10, 20: 30 goes to slot 0; 10 shifts it to slot 1
			// and takes slot 0; 20 beats slot 1 and replaces it, giving 10, 20. An angle worse
			// than every kept one when all n slots are full leaves i == n and is dropped.
			for (i = 0; i < targetNum; ++i) {	// 比每一个target更偏离中心线的角度, 如果小于其中的一个, 则插入
				if (angle < targetAngle[i]) {
					int j = n - 1;
					while (j > i) {				// 将最后的依次后移
						target[j] = target[j - 1];
						targetAngle[j] = targetAngle[j - 1];
						j--;
					}
					break;						// 插入
				}
			}
			if (i < n) {						// 插入位置正常
				target[i] = e;
				targetAngle[i] = angle;
				targetNum = Mathf.Min(n, targetNum + 1);
			}
		}

		// One missile per kept target, 0.3 s apart; each missile's CannonBall is stored on its
		// enemy and told to home on it.
		for (int i = 0; i < targetNum; ++i) {
			GameObject missileObj = Instantiate(missile, missileFirePos.position, 
				Quaternion.LookRotation(dir) * Quaternion.AngleAxis(-90, Vector3.right)) as GameObject;
			target[i].cannonBall = missileObj.GetComponent<CannonBall>();
			target[i].cannonBall.focus = target[i];
			if (config.soundOn) {
				missileFireSound.Play();
			}
			yield return new WaitForSeconds(0.3f);
		}		
	}
}
