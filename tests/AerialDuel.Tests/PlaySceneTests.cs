/*
 * Drives the Play level through the Run harness. Each test picks a mission in Config the way the
 * war room does, loads Play, then steps frames with scripted drags, touches, taps, tilt or mouse
 * axes. It then checks the HUD drawings, the logged sounds and effects, Config, and the objects
 * found in the scene. The static helpers look up EnemyBase, Player and PlayUI afresh on every
 * access, so they follow whichever level the latest Run loaded. Some tests forget the singletons
 * and read Config again, to show that values were saved and not only held in memory.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaySceneTests
{
	/// What the war room's START does: the mission is picked in Config, then the Play level loads.
	static Run Mission(int level, bool endless = false, int scene = 0, RuntimePlatform platform = RuntimePlatform.Android)
	{
		// Config is set after the Run exists and before Play is loaded, so the level starts with
		// this level number, mode and scene.
		var run = new Run(null, platform);
		Config config = Config.GetInstance();
		config.m_level = level;
		config.endlessMode = endless;
		config.m_scene = scene;
		// One frame lets the level load; enemies arrive later, so callers still wait for them with
		// Until.
		Application.LoadLevel("Play");
		return run.Frames(1);
	}
	/// <summary>
	/// These are looked up again on each access, so after a new Mission they point to the newly
	/// loaded level's objects.
	/// </summary>
	static EnemyBase Base { get { return Run.Find<EnemyBase>(); } }
	static Player Turret { get { return Run.Find<Player>(); } }
	static PlayUI UI { get { return Run.Find<PlayUI>(); } }
	/// <summary>
	/// A null list counts the same as an empty one: there are no enemies yet.
	/// </summary>
	static bool Enemies { get { return Base.EnemyList != null && Base.EnemyList.Count > 0; } }
	/// <summary>
	/// This indexes position 0, so it is only used once Enemies is true.
	/// </summary>
	static Enemy First { get { return (Enemy)Base.EnemyList[0]; } }
	/// <summary>
	/// Text and Float read private PlayUI members by name through Run.Get: label text, and float
	/// fields such as yaw and pitch.
	/// </summary>
	static string Text(string label) { return ((KWLabel)Run.Get(UI, label)).text; }
	static float Float(string field) { return (float)Run.Get(UI, field); }
	/// <summary>
	/// Checks done before each step and steps at most frames times (600 by default). The first
	/// assert fails if the condition never held, and the second turns any exception recorded along
	/// the way into a failure.
	/// </summary>
	static void Until(Run run, Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); ++i) run.Frames(1);
		Assert.True(done());
		Assert.Empty(StandIn.Exceptions);
	}
	/// <summary>
	/// Counts the recorded objects that carry a T component, such as bullets in flight.
	/// </summary>
	static int Count<T>() where T : Component { return StandIn.Objects.Count(o => o.GetComponent<T>() != null); }

	[Fact]
	public void StartLoadsTheMissionWithItsHudAndEnemiesRoundByRound()
	{
		var run = Mission(3);
		Assert.True(run.Logged("LoadLevel Play") && run.Logged("level Play loaded"));
		Until(run, () => Enemies);
		Assert.True(run.Logged("Round = 1"));
		run.Frames(20);
		// The image name is passed as the assert message, so a failure names the HUD image that
		// was not drawn.
		foreach (string hud in new[] { "血条", "热量条", "导弹发光", "工具箱-1", "钟", "击落图标", "雷达盘", "雷达-扫描仪", "雷达点-红" })
			Assert.True(run.Drawn("Image960/Play/" + hud), hud);
		Assert.Equal("00:02", Text("timeLabel"));
		Assert.Equal("0/40", Text("killedLabel"));
		Assert.Equal("X1", Text("lblRepairCount"));
		// Every enemy in the first round of mission 3 is the same plane class and type.
		Assert.All(Base.EnemyList.Cast<Enemy>(), e => Assert.True(e is Enemy1 && e.type == EnemyType.ME110));
		// a cleared round brings the next one
		First.hp = 0;
		// Two frames are enough for the base to see the zero-hp enemy and start round 2.
		run.Frames(2);
		Assert.True(run.Logged("Round = 2"));

		// a space mission: its UFOs, and the gun's charge bar instead of the heat bar
		run = Mission(19);
		Until(run, () => Enemies);
		// Both checks are needed: a HUD that drew both bars would fail here.
		Assert.True(run.Drawn("Image960/Play/电量条") && !run.Drawn("Image960/Play/热量条"));
		Assert.All(Base.EnemyList.Cast<Enemy>(), e => Assert.True(e is Enemy2 && e.type == EnemyType.UFO_02));
	}

	[Fact]
	public void DragTiltAndMouseTurnTheTurretWithinThePitchLimit()
	{
		// The drag starts at frame 2, from (100,500) to (300,380), spread over 5 frames.
		var run = Mission(1).Frames(12, "2 drag 100 500 300 380 5");
		// 200 px right, 120 px up, with the default touch sensitivity
		Assert.Equal(200 * 300f / 960 * 0.75f, Float("yaw"), 2);
		// Pitch is pixels times 90 degrees per 640-px height times 0.8, negative for an upward
		// drag: -120*90/640*0.8 = -13.5.
		Assert.Equal(-120 * 90f / 640 * 0.8f, Float("pitch"), 2);
		// The room turns about the vertical axis by yaw, and the aim turns about the forward axis
		// by pitch.
		Assert.Equal(Quaternion.AngleAxis(Float("yaw"), Vector3.up), UI.room.localRotation);
		Assert.Equal(Quaternion.AngleAxis(Float("pitch"), Vector3.forward), UI.aim.localRotation);
		run.Frames(10, "1 drag 100 600 100 100 5");
		// A further 500 px up would add -56.25, reaching -69.75, so pitch is held at its limit of
		// -35.
		Assert.Equal(-35f, Float("pitch"));
		// a drag that starts in the right half does not aim
		run.Frames(10, "1 drag 700 600 900 100 5");
		Assert.Equal(-35f, Float("pitch"));

		// tilt control: the device's tilt gives a turning rate and the pitch
		run = Mission(1);
		Config.GetInstance().controlByAcceleration = true;
		// After 30 frames at this fixed tilt, yaw has reached 45, so the tilt acts as a turning
		// rate; pitch comes out at -8.75.
		run.Frames(30, "1 accel -0.7 -0.2 -0.7");
		Assert.Equal(45f, Float("yaw"), 1);
		Assert.Equal(-8.75f, Float("pitch"), 2);

		// on a desktop the mouse turns it
		run = Mission(1, platform: RuntimePlatform.WindowsPlayer).Frames(4, "2 axis Mouse X 2", "3 axis Mouse Y -5");
		Assert.Equal(8f, Float("yaw"));
		Assert.Equal(10f, Float("pitch"));
	}

	[Fact]
	public void FiringHeatsTheGunAndShootsDownAnEnemy()
	{
		var run = Mission(1);
		Until(run, () => Enemies);
		Enemy plane = First;
		Transform cam = Camera.main.transform;
		// The touch at (800,500) begins and is not ended until later, so the gun keeps firing
		// through the loop.
		run.Frames(1, "1 touch 1 began 800 500");
		// For up to 30 frames, the plane is moved back to 600 units straight ahead of the camera
		// before each frame, so the shots reach it.
		for (int i = 0; i < 30 && !plane.dead; ++i)
		{
			plane.transform.position = cam.position + 600 * cam.forward;	// held in the sights
			run.Frames(1);
		}
		Assert.True(plane.dead && plane.shootdown);
		Assert.True(Count<Bullet>() > 0 && Turret.gunHeat > 0);
		Assert.True(run.Logged("audio play sound") && run.Logged("emit explosion 1") && run.Logged("audio play explosionSound"));
		run.Frames(2);
		// Two frames after the kill, the wreck's first piece has a child that is active and moving
		// under its Rigidbody.
		Transform piece = plane.piece[0].transform.GetChild(0);
		Assert.True(piece.gameObject.activeSelf && piece.GetComponent<Rigidbody>().velocity.magnitude > 0);
		Assert.Equal(1, Base.killedEnemies);
		Assert.Equal("1/40", Text("killedLabel"));

		// held on, the gun overheats and stops firing until it has cooled
		Until(run, () => Turret.gunOverHeat, 300);
		// Two frames after overheating, the gun sound has stopped and the heat bar is full.
		run.Frames(2);
		Assert.False(Run.Find<Gun>().sound.isPlaying);
		Assert.Equal(1f, ((KWProgressBar)Run.Get(UI, "heatBar")).progress);
		// With the touch still held, the overheat state clears within 60 frames.
		Until(run, () => !Turret.gunOverHeat, 60);
		float heat = Turret.gunHeat;
		// Once the touch ends, heat falls by more than 50 in 10 frames.
		run.Frames(10, "1 touch 1 ended 800 500");
		Assert.True(Turret.gunHeat < heat - 50);
	}

	[Fact]
	public void AHealthBarStraightAheadSitsInTheMiddleWhereverTheCameraIs()
	{
		// No level is loaded here: there is only a camera at (100,50,0) and a bar 500 units
		// straight ahead of it.
		var run = new Run(null);
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(100f, 50f, 0f);
		var bar = new GameObject("healthBar").AddComponent<EnemyHealth>();
		bar.background = new GameObject("background").transform;
		bar.bar = new GameObject("bar").transform;
		bar.bar.SetParent(bar.transform, false);
		bar.transform.position = new Vector3(100f, 50f, 500f);
		run.Frames(1);
		// barVisible is set only after a first frame has run, so the check covers a frame in which
		// the bar was already visible.
		bar.barVisible = true;
		run.Frames(1);
		// Straight ahead, the inner bar sits at (0,0,10), whatever the camera's x and y.
		Assert.Equal(new Vector3(0f, 0f, 10f), bar.bar.localPosition);
	}

	[Fact]
	public void PlanesAndUfosShootThePlayerAndTheScreenFlashesRed()
	{
		var run = Mission(1);
		// The wait allows 900 frames for enemies to appear and hit the turret at least once.
		Until(run, () => Enemies && Turret.health < Turret.maxHealth, 900);
		Assert.True(run.Logged("audio play gunFireSound") && StandIn.Objects.Any(o => o.name == "enemyBullet"));
		Until(run, () => run.Logged("audio play getShotSound"), 300);
		run.Frames(3);
		// Three frames after the hit sound, the red overlay's alpha is above 0.1.
		Assert.True(run.Draw("Image960/Play/红").color.a > 0.1f);

		run = Mission(19);
		// In space a hit plays its own UFO sound, and the wait allows 1200 frames.
		Until(run, () => Enemies && Turret.health < Turret.maxHealth && run.Logged("audio play getShotUFOSound"), 1200);
	}

	[Fact]
	public void MissileHitsAnEnemyAndReloadsRepairUsesATool()
	{
		var run = Mission(1);
		// Raised health keeps the player alive. A load time of 3 for missile slot 0 lets the
		// missile be ready again within the 90-frame wait below.
		Base.playerInitHealth = 2000;
		Config config = Config.GetInstance();
		config.missileLoadTime[0] = 3;
		Until(run, () => Enemies);
		// A tap at the right edge fires a missile, which locks onto the first enemy.
		run.Frames(2, "1 tap 920 268");
		Assert.True(run.Logged("audio play missileFireSound"));
		Assert.Equal(First, Run.Find<CannonBall>().focus);
		Assert.True(run.Drawn("Image960/Play/导弹-1") && !run.Drawn("Image960/Play/导弹发光"));
		Until(run, () => Base.killedEnemies == 1, 150);
		Assert.True(run.Logged("emit missileExplosion 1"));
		Assert.Equal(1, config.m_useMissileTimes);
		Until(run, () => run.Drawn("Image960/Play/导弹发光"), 90);

		// A tap at the left edge uses a repair tool: health goes to 3600, the tool count is 4 and
		// the label reads X0.
		run.Frames(2, "1 tap 38 268");
		Assert.Equal(3600f, Turret.health);
		Assert.Equal(4, config.m_toolNumber);
		Assert.Equal("X0", Text("lblRepairCount"));
		Assert.True(run.Logged("audio play repairSound") && run.Drawn("Image960/Play/工具箱-3"));
		// A fresh Config still has 4 tools, so using the tool saved the count.
		Run.ForgetSingletons();
		Assert.Equal(4, Config.GetInstance().m_toolNumber);
	}

	[Fact]
	public void WonAndFailedMissionsEndOnTheGameOverPanel()
	{
		var run = Mission(1);
		Until(run, () => Enemies);
		// One kill is made enough to win.
		Base.maxKilledEnemies = 1;
		First.hp = 0;
		Until(run, () => run.Drawn("Image960/pause/MissionCompleted"), 120);
		Assert.True(run.Logged("audio play antiaircraftSound") && run.Logged("audio play missionCompletedSound"));
		Until(run, () => run.Drawn("Image960/pause/rank up"), 200);
		// The game-over fields after one kill in two seconds: kills, time, score, experience and
		// coins.
		Assert.Equal(new[] { "1", "00:02", "71", "167", "160" }, new[] { "goKill", "goTime", "goScore", "goExp", "goCoins" }.Select(Text));
		Config config = Config.GetInstance();
		// After the win, rank is 1, mission 1 is marked completed, coins are 160 and one war is
		// completed.
		Assert.Equal(new[] { 1, 1, 160, 1 }, new[] { config.m_rank, config.missionCompleted[1], config.m_coins, config.m_totalCompletedWars });
		// the upgrade hint answered No, rank-up OK, then War Room
		run.Frames(10, "2 tap 580 410", "5 tap 480 420", "8 tap 332 590");
		Assert.True(run.Logged("LoadLevel WarRoom"));
		Run.ForgetSingletons();
		config = Config.GetInstance();
		Assert.Equal(new[] { 1, 1, 160 }, new[] { config.m_rank, config.missionCompleted[1], config.m_coins });

		run = Mission(1);
		// With 30 health, enemy fire shoots the turret down within the 900-frame wait.
		Base.playerInitHealth = 30;
		Until(run, () => Turret.shootDown, 900);
		Until(run, () => run.Drawn("Image960/pause/MissionFailed"), 60);
		Assert.Equal(0, Config.GetInstance().missionCompleted[1]);
		// After the two taps on the failed panel the mission has restarted in place: no game over,
		// the turret is alive and health is back to 30.
		run.Frames(10, "1 tap 480 100", "4 tap 628 590");
		Assert.False(Base.gameOver || Turret.shootDown || run.Drawn("Image960/pause/MissionFailed"));
		Assert.Equal(30f, Turret.health);
	}

	[Fact]
	public void EndlessRunsUntilThePlayerDiesAndKeepsTheHighScore()
	{
		var run = Mission(0, endless: true);
		Base.playerInitHealth = 30;
		Until(run, () => Enemies);
		// The prize for this enemy's type is read before the kill, for the high-score check.
		int score = Base.enemyScorePrize[(int)First.type];
		First.hp = 0;
		run.Frames(2);
		Assert.Equal(1, Base.killedEnemies);
		// In endless mode a kill does not end the game.
		Assert.False(Base.gameOver);
		Until(run, () => run.Drawn("Image960/pause/game over"), 900);
		Assert.True(Turret.shootDown);
		// Only the one kill scored, so the high score equals that enemy's prize. It is reported to
		// EndlessScore and survives a reload of Config.
		Assert.Equal(score, Config.GetInstance().m_endlessHighestScore);
		Assert.True(run.Logged("ReportScore " + score + " to EndlessScore"));
		Run.ForgetSingletons();
		Assert.Equal(score, Config.GetInstance().m_endlessHighestScore);
	}
}
