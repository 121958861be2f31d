// The Play level: the turret (Player > room > aim > camera with the guns), the enemy director
// with its prefabs, and the HUD. Unity's part only; no game logic lives here.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void Play()
	{
		// the turret: Player (bumps) > room (yaw) > aim (pitch) > camera looking along aim's -x
		var player = Add<Player>("Player");
		// room and aim are handed to PlayUI below as its yaw and pitch transforms; the camera and
		// all the gun parts hang under aim.
		GameObject room = Child(player.gameObject, "room"), aim = Child(room, "aim");
		GameObject cam = Child(aim, "Main Camera");
		cam.tag = "MainCamera";
		// AngleAxis(-90°, up) turns the camera's forward (0,0,1) into (-1,0,0) of aim.
		cam.transform.localRotation = Quaternion.AngleAxis(-90f, Vector3.up);
		cam.AddComponent<Camera>().farClipPlane = 5000f;
		cam.AddComponent<Rigidbody>().isKinematic = true;
		cam.AddComponent<AudioListener>();
		cam.AddComponent<BloomEffect>().bloomEffectEnabled = true;

		player.gunJointBody = Child(cam, "gunJointBody");
		player.gunJointBody.AddComponent<Rigidbody>().isKinematic = true;
		player.normalGunHolder = Child(cam, "normalGunHolder");
		player.spaceGunHolder = Child(cam, "spaceGunHolder");
		// Four gun prefabs, the fourth being the space gun; each is built by its own lambda handed
		// to StandIn.Prefab.
		player.gunPrefab = new[] { Gun("gun0"), Gun("gun1"), Gun("gun2"), Gun("spaceGun") };
		player.fireLight = Child(cam, "fireLight").AddComponent<Light>();
		player.shootingEffect = Effect(cam, "shootingEffect");
		player.spaceGunShootingEffect = Effect(cam, "spaceGunShootingEffect");
		player.bullet = StandIn.Prefab(() => Bullet("bullet"));
		player.spaceGunBullet = StandIn.Prefab(() => Bullet("spaceGunBullet"));
		player.missile = StandIn.Prefab(() =>
		{
			var m = new GameObject("missile").AddComponent<CannonBall>();
			m.gameObject.AddComponent<MeshRenderer>();
			m.gameObject.AddComponent<SphereCollider>();
			m.explosion = Child(m.gameObject, "missileExplosion").AddComponent<ParticleSystem>();
			return m.gameObject;
		});
		player.missileFirePos = Child(cam, "missileFirePos").transform;
		// Five units below and five ahead of the camera in its local space.
		player.missileFirePos.localPosition = new Vector3(0f, -5f, 5f);
		player.photo = Child(cam, "photo");
		player.photo.AddComponent<MeshRenderer>();
		player.antiaircraft = Child(player.gameObject, "antiaircraft");
		player.antiaircraft.SetActive(false);
		player.maxHealth = 4000;
		// Fill runs after the assignments above, so it only adds the public engine-typed fields
		// still left unset.
		Fill(player);

		// the enemy director, after Player so that Player.Start runs first
		var enemyBase = Add<EnemyBase>("EnemyBase");
		enemyBase.player = player;
		player.enemyBase = enemyBase;
		// Two prefab arrays indexed by EnemyType: the full set and the dark set.
		enemyBase.enemys = StandIn.Prefab(() => EnemyPrefabs(false));
		enemyBase.darkEnemys = StandIn.Prefab(() => EnemyPrefabs(true));

		// the HUD last: its Start reads the mission rules that EnemyBase.Start sets
		var ui = Add<PlayUI>("PlayUI");
		ui.enemyBase = enemyBase;
		ui.player = player;
		ui.room = room.transform;
		ui.aim = aim.transform;
		ui.maxYawSpeed = 90f;
		ui.maxPitchSpeed = 60f;
		ui.accelerationXMid = -0.6f;
		ui.accelerationXScope = 0.3f;
		ui.accelerationYScope = 0.3f;
		Fill(ui);
	}

	// ---- prefabs ----
	static GameObject Gun(string name)
	{
		return StandIn.Prefab(() =>
		{
			var gun = new GameObject(name).AddComponent<Gun>();
			gun.gameObject.AddComponent<Rigidbody>();
			var joint = gun.gameObject.AddComponent<ConfigurableJoint>();
			// All three linear and all three angular motions are locked, so the joint holds the
			// gun rigidly to its connected body.
			joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Locked;
			joint.angularXMotion = joint.angularYMotion = joint.angularZMotion = ConfigurableJointMotion.Locked;
			gun.bulletFirePos = new[] { Child(gun.gameObject, "firePosL").transform, Child(gun.gameObject, "firePosR").transform };
			// The fire positions sit 0.3 left and 0.3 right of the gun's center.
			gun.bulletFirePos[0].localPosition = new Vector3(-0.3f, 0f, 0f);
			gun.bulletFirePos[1].localPosition = new Vector3(0.3f, 0f, 0f);
			// One material is shared by both barrels, so a change to it shows on both.
			var barrelMat = new Material((Shader)null) { name = name + "Barrel" };
			gun.gunBarrel = new[] { Child(gun.gameObject, "barrelL"), Child(gun.gameObject, "barrelR") };
			foreach (GameObject b in gun.gunBarrel) b.AddComponent<MeshRenderer>().sharedMaterial = barrelMat;
			gun.gunBarrelRollable = true;
			gun.bulletAnim = new[] { Child(gun.gameObject, "bulletBelt").AddComponent<Animation>() };
			gun.heatColor = new Color(1f, 0.3f, 0.1f, 1f);
			gun.normalColor = Color.white;
			Fill(gun);
			return gun.gameObject;
		});
	}

	/// <summary>
	/// Bullets ignore gravity and hit with a radius-1 sphere.
	/// </summary>
	static GameObject Bullet(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<Bullet>();
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<SphereCollider>().radius = 1f;
		go.AddComponent<MeshFilter>();
		return go;
	}

	static ShootingEffect Effect(GameObject parent, string name)
	{
		var fx = Child(parent, name).AddComponent<ShootingEffect>();
		fx.gunBarrels = new[] { Child(fx.gameObject, "barrelL"), Child(fx.gameObject, "barrelR") };
		fx.bulletTrails = new[] { Child(fx.gameObject, "trailL"), Child(fx.gameObject, "trailR") };
		// Each barrel gets its own emitter for gunFire; spark stays an empty array rather than
		// null.
		fx.gunFire = new[] { fx.gunBarrels[0].AddComponent<ParticleEmitter>(), fx.gunBarrels[1].AddComponent<ParticleEmitter>() };
		fx.spark = new ParticleEmitter[0];
		fx.heatWave = new[] { Child(fx.gameObject, "heatWave") };
		return fx;
	}

	/// one prefab per EnemyType, each with its behaviour class (the dark set for the night mission)
	static GameObject[] EnemyPrefabs(bool dark)
	{
		// A single health bar and a single enemy bullet object are shared by every prefab of this
		// set.
		var bar = new GameObject("healthBar").AddComponent<EnemyHealth>();
		bar.background = Child(bar.gameObject, "background").transform;
		bar.bar = Child(bar.gameObject, "bar").transform;
		bar.bar.gameObject.AddComponent<MeshRenderer>();
		bar.bigPlaneBarMat = new Material((Shader)null) { name = "bigPlaneBar" };
		var shot = new GameObject("enemyBullet");
		shot.AddComponent<Rigidbody>().useGravity = false;
		// FeiLei is built first because UFO_03 and UFO_05 take it as their weapon prefab.
		GameObject feiLei = Enemy(EnemyType.FeiLei, typeof(UFOFeiLei), 15f, bar.gameObject, shot);
		// Dark: n = (int)UFO_01 = 8, so only the eight types from BF109 to GO229; otherwise n =
		// 14, every type.
		int n = dark ? (int)EnemyType.UFO_01 : (int)EnemyType.FeiLei + 1;
		var prefabs = new GameObject[n];
		for (int i = 0; i < n; ++i)
		{
			var t = (EnemyType)i;
			// Types up to GO229 get Enemy1 with radius 30, or 60 for HE111 and GO229; UFO_03 and
			// UFO_05 get Enemy3 at 80; UFO_01, UFO_02 and UFO_04 get Enemy2 at 40.
			if (t == EnemyType.FeiLei) prefabs[i] = feiLei;
			else if (t <= EnemyType.GO229) prefabs[i] = Enemy(t, typeof(Enemy1), t == EnemyType.HE111 || t == EnemyType.GO229 ? 60f : 30f, bar.gameObject, shot);
			else if (t == EnemyType.UFO_03 || t == EnemyType.UFO_05)
			{
				prefabs[i] = Enemy(t, typeof(Enemy3), 80f, bar.gameObject, shot);
				prefabs[i].GetComponent<Enemy3>().weaponPrefab = feiLei;
			}
			else prefabs[i] = Enemy(t, typeof(Enemy2), 40f, bar.gameObject, shot);
		}
		return prefabs;
	}

	static GameObject Enemy(EnemyType type, Type cls, float radius, GameObject healthBar, GameObject shot)
	{
		var go = new GameObject(type.ToString());
		// cls must derive from Enemy, or the cast throws.
		var e = (Enemy)go.AddComponent(cls);
		go.AddComponent<SphereCollider>().radius = radius;
		go.AddComponent<AudioSource>();	// the engine sound
		e.enemyType = type;
		e.radius = radius;
		e.speed = 200f;
		e.passThroughDistance = 2400f;
		// The two radius-60 types, HE111 and GO229, are the only pass-through ones.
		e.enemymode = type == EnemyType.HE111 || type == EnemyType.GO229 ? EnemyMode.PassThrough : EnemyMode.Normal;
		e.healthBar = healthBar;
		e.bullet = shot;
		GameObject model = Child(go, "model");
		model.AddComponent<MeshRenderer>();
		e.plane = new[] { model };
		// The pieces component starts disabled, with two child pieces and empty trail and phase
		// arrays instead of null.
		var pieces = Child(go, "pieces").AddComponent<Pieces>();
		pieces.enabled = false;
		Child(pieces.gameObject, "piece1");
		Child(pieces.gameObject, "piece2");
		pieces.trails = pieces.phasePieces = new GameObject[0];
		pieces.phaseInfo = new PhaseExplosionInfo[0];
		e.piece = new[] { pieces };
		e.firePosition = new[] { Child(go, "firePos").transform };
		e.explosion = Child(go, "explosion").AddComponent<ParticleSystem>();
		e.enginesWithSmoke = new[] { Child(go, "engine") };
		e.engineSmokes = new[] { Child(go, "engineSmoke") };
		if (e is Enemy2 ufo)
		{
			ufo.rollingObject = model.transform;
			ufo.roamingSpeedMin = 200f;
			ufo.roamingSpeedMax = 400f;
			// Only UFO_02 may space-transfer, though every Enemy2 gets the animation.
			ufo.spaceTransferable = type == EnemyType.UFO_02;
			ufo.spaceTransferAnimation = Child(go, "spaceTransfer").AddComponent<ParticleSystem>();
		}
		else if (e is Enemy3)
		{
			// Enemy3 gets a second fire position, and the two sit at local z -60 and +60.
			e.firePosition = new[] { e.firePosition[0], Child(go, "firePos2").transform };
			e.firePosition[0].localPosition = new Vector3(0f, 0f, -60f);
			e.firePosition[1].localPosition = new Vector3(0f, 0f, 60f);
		}
		else if (e is UFOFeiLei mine)
		{
			mine.rollingObject = model.transform;
			mine.hoveringLimitY = 300f;
		}
		// As in Play, Fill comes last so that only the fields left empty get placeholders.
		Fill(e);
		return go;
	}
}
