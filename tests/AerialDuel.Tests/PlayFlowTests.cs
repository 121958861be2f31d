/*
 * Tests the Play scene's flows end to end. Mission gives a fresh Config the level, mode and any
 * extra save fields, loads Play and steps one frame. Until steps frame by frame until a condition
 * holds, and fails if it never does or if any exception was recorded. Win ends a mission with a
 * single kill. The checks read PlayUI's private fields through Run.Get and count log lines, which
 * is how audio, achievement reports, scores, ads and analytics calls are shown to happen exactly
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The play scene's other flows on a 960x640 Android screen. Where things are: pause 915,45;
// on the pause panel Resume 479,154, Restart 479,271, Settings 480,388, War Room 479,506;
// the settings' close 800,122 and sound switch 318,378; repair 38,268, missile 920,268;
// the upgrade hint's Yes 380,410 and No 580,410; the rank-up OK 480,420.
public class PlayFlowTests
{
	/// <summary>
	/// save runs after level, mode and scene are set, so it can override them; the one frame lets
	/// the scene's objects exist before Find is used.
	/// </summary>
	static Run Mission(int level, bool endless = false, Action<Config> save = null)
	{
		var run = new Run(null);
		Config config = Config.GetInstance();
		config.m_level = level;
		config.endlessMode = endless;
		config.m_scene = 0;
		if (save != null) save(config);
		Application.LoadLevel("Play");
		return run.Frames(1);
	}
	/// <summary>
	/// Each access looks the component up again, so these follow the objects that a restart or a
	/// new scene makes.
	/// </summary>
	static EnemyBase Base { get { return Run.Find<EnemyBase>(); } }
	static Player Turret { get { return Run.Find<Player>(); } }
	static PlayUI UI { get { return Run.Find<PlayUI>(); } }
	static Enemy First { get { return (Enemy)Base.EnemyList[0]; } }
	/// <summary>
	/// EnemyList is null-checked, so this is false both before the list exists and while it is
	/// empty.
	/// </summary>
	static bool Enemies { get { return Base.EnemyList != null && Base.EnemyList.Count > 0; } }
	static object Field(string name) { return Run.Get(UI, name); }
	static void Until(Run run, Func<bool> done, int frames = 600)
	{
		for (int i = 0; i < frames && !done(); ++i) run.Frames(1);
		Assert.True(done());
		Assert.Empty(StandIn.Exceptions);
	}
	/// <summary>
	/// All three must hold: time stopped, the audio listener paused, and the pause panel's resume
	/// art drawn.
	/// </summary>
	static bool Paused(Run run) { return Time.timeScale == 0f && AudioListener.pause && run.Drawn("Image960/pause/resume-1"); }
	static int Count(Run run, string part) { return run.Log.Count(l => l.Contains(part)); }
	/// the mission won with one plane; the game-over panel counted up
	static void Win(Run run)
	{
		Until(run, () => Enemies);
		// With maxKilledEnemies at 1, zeroing the first plane's hp wins the mission; the game-over
		// count-up then gets up to 450 frames, plus 3 more.
		Base.maxKilledEnemies = 1;
		First.hp = 0;
		Until(run, () => (bool)Field("gameOverPanelCompleted"), 450);
		run.Frames(3);
	}

	[Fact]
	public void PauseStopsTheGameResumeRestartAndWarRoom()
	{
		var run = Mission(1);
		// A high starting health keeps the turret alive through the waits below.
		Base.playerInitHealth = 2000;
		Until(run, () => Enemies);
		// the pause button: time, planes and audio stop
		run.Frames(2, "1 tap 915 45");
		Assert.True(Paused(run));
		Vector3 at = First.transform.position;
		float time = Time.time;
		run.Frames(20);
		// Over 20 paused frames, Time.time and the first plane's position must stay exactly as
		// they were.
		Assert.True(Paused(run) && Time.time == time && First.transform.position.Equals(at));
		run.Frames(3, "1 tap 479 154");
		Assert.True(Time.timeScale == 1f && !AudioListener.pause && !run.Drawn("Image960/pause/resume-1"));
		Assert.NotEqual(at, First.transform.position);
		// Android's Back, and the application going to the background
		run.Frames(2, "1 key Escape");
		Assert.True(Paused(run));
		run.Frames(3, "1 tap 479 154");
		First.hp = 0;
		run.Frames(60);
		Assert.Equal(1, Base.killedEnemies);
		// Going to the background and back leaves the game paused rather than resuming it.
		run.Frames(3, "1 app pause", "2 app resume");
		Assert.True(Paused(run));
		// Restart: the mission from its beginning
		Assert.Equal(2000f, Turret.health);
		Base.playerInitHealth = 0;
		run.Frames(3, "1 tap 479 271");
		Assert.True(Time.timeScale == 1f && !AudioListener.pause && !run.Drawn("Image960/pause/resume-1"));
		Assert.True(Base.killedEnemies == 0 && !Enemies && Turret.health == Turret.maxHealth);
		Assert.Equal("00:00", ((KWLabel)Field("timeLabel")).text);
		// "Round = 1" is logged once at the first start and once after Restart, so two lines mean
		// the restarted mission has begun.
		Until(run, () => Count(run, "Round = 1") == 2 && Enemies, 200);
		// War Room
		run.Frames(6, "1 tap 915 45", "4 tap 479 506");
		Assert.True(run.Logged("LoadLevel WarRoom") && Time.timeScale == 1f && !AudioListener.pause);
		Until(run, () => Application.loadedLevelName == "WarRoom", 30);
	}

	[Fact]
	public void SettingsOpenOverThePausedGameAndCloseBackToThePausePanel()
	{
		// the settings panel was first made under the main menu, which leaves with its scene
		var run = new Run("Start").Frames(6, "1 click btnSetting2", "4 tap 800 122");
		Config config = Config.GetInstance();
		config.m_level = 1;
		Application.LoadLevel("Play");
		run.Frames(6, "2 tap 915 45", "4 tap 480 388");
		Assert.True(run.Drawn("Image960/setting/设定面板") && Paused(run));
		run.Frames(6, "1 tap 318 378", "4 tap 800 122");
		Assert.False(config.soundOn);
		// Closing settings returns to the still-paused pause panel and leaves the static pad
		// settings flag false.
		Assert.True(!run.Drawn("Image960/setting/设定面板") && Paused(run));
		Assert.False(PlayUI.isGamePadSettingUpdate);
		Assert.Empty(StandIn.Exceptions);
		run.Frames(3, "1 tap 479 154");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TrainingShowsEveryStepInOrderPausedUntilTappedAndIsMarkedDone()
	{
		var run = new Run("Play");
		// Back over a tutorial text does not pause under it
		run.Frames(3, "2 key Escape");
		Assert.False(run.Drawn("Image960/pause/resume-1"));
		var steps = new List<string>();
		string[] shooting = { "Shoot_First_BF109", "Find_Second_BF_109", "Boss", "OverHeat" };
		// Each pass either answers a paused tutorial text with two taps or steps the game one
		// frame, for at most 3000 passes, until the mission-complete art is drawn.
		for (int i = 0; i < 3000 && !run.Drawn("Image960/pause/MissionCompleted"); ++i)
		{
			string step = Field("tutorialMissionStep").ToString().Replace("Tutorial_", "");
			if ((bool)Field("tutorialPause"))
			{
				// the text types itself out while the game stands still; a tap completes it,
				// the next closes it
				steps.Add(step);
				var text = (string)Field("tutorialText");
				float time = Time.time;
				Assert.True(Time.timeScale == 0f && ((KWLabel)Field("tutorialLabel")).text.Length < text.Length, step);
				run.Frames(2, "1 tap 480 200");
				Assert.True(((KWLabel)Field("tutorialLabel")).text == text && ((KWPopupPanel)Field("tutorialPanel")).visible, step);
				run.Frames(1, "1 tap 480 200");
				// Time.time did not move while the text showed, and the closing tap restores
				// timeScale 1 and hides the panel.
				Assert.True(Time.time == time && Time.timeScale == 1f && !((KWPopupPanel)Field("tutorialPanel")).visible, step);
				continue;
			}
			if (step == "Repair") { run.Frames(2, "1 tap 38 268"); continue; }
			if (step == "Missile") { run.Frames(2, "1 tap 920 268"); continue; }
			bool shoot = shooting.Contains(step);
			// Touch 1 begins at 800,500 and is never ended, so it stays held across the following
			// frames.
			if (shoot && !(bool)Field("gunFiring")) run.Frames(1, "1 touch 1 began 800 500");
			if ((shoot || step == "Aim_First_BF109") && Enemies)
			{
				Transform cam = Camera.main.transform;
				First.transform.position = cam.position + 600 * cam.forward;	// held in the sights
			}
			run.Frames(1);
		}
		// Each paused step must appear once, in exactly this order.
		Assert.Equal(new[] { "Inited", "Find_First_BF109", "Aim_First_BF109", "Shoot_First_BF109", "First_BF109_ShootDown",
			"Find_Second_BF_109", "Repair", "Repaired", "Missile", "Missile_Fired", "Boss", "OverHeat", "End" }, steps);
		Assert.Empty(StandIn.Exceptions);
		Assert.True(Config.GetInstance().trainingMissionCompleted);
		// Clearing the singletons makes Config load from the save file, which shows the flag was
		// saved.
		Run.ForgetSingletons();
		Assert.True(Config.GetInstance().trainingMissionCompleted);
	}

	[Fact]
	public void AchievementsShowTheirBannerOnceAndAreReportedOnceScoresAtGameOver()
	{
		// The saved counters are set so that one more kill, one missile and one repair each earn
		// an achievement.
		var run = Mission(1, save: c => { c.m_useMissileTimes = 9; c.m_repairTimes = 9; c.m_totalKilledEnemies = 99; });
		Base.playerInitHealth = 2000;
		Until(run, () => Enemies);
		var banners = new List<string>();
		// Records each distinct banner while it is drawn and returns true once none is, so Until
		// waits out one banner.
		Func<bool> bannerGone = () =>
		{
			DrawItem d = run.Draws.FirstOrDefault(x => x.what.StartsWith("Image960/Achievement/成就-"));
			if (d != null && !banners.Contains(d.what)) banners.Add(d.what);
			return d == null;
		};
		// a shot-down plane, a missile, a repair: one banner each, one report each
		First.hp = 0;
		run.Frames(3);
		Until(run, bannerGone, 120);
		run.Frames(3, "1 tap 920 268");
		Until(run, bannerGone, 120);
		run.Frames(3, "1 tap 38 268");
		Until(run, bannerGone, 120);
		run.Frames(60);
		Assert.True(bannerGone());
		Assert.Equal(new[] { "总击落架数", "使用导弹次数", "补血次数" }, banners.Select(b => b.Substring(b.IndexOf('-') + 1)));
		foreach (string a in new[] { "TotalKill1", "UseMissileTimes1", "RepairTimes1" })
			Assert.Equal(1, Count(run, "ReportProgress " + a + " "));

		// endless: survival time, kills in the battle and within the time window; the scores at the end
		run = Mission(0, endless: true);
		Base.playerInitHealth = 30;
		Until(run, () => Enemies);
		// Moving the level start back by the survival threshold lets the survived time reach it
		// within the next frames.
		Base.levelStartTime -= MySocial.GetInstance().endlessSurvive1_Time;
		run.Frames(3);
		Assert.Equal(1, Count(run, "ReportProgress EndlessSurvive1 "));
		Assert.True(run.Drawn("Image960/Achievement/成就-存活时间"));
		// Kills are set one short of the endless threshold, and the time window is filled one
		// short of TimeKill1's count with the current time, so the next kill meets both.
		Base.killedEnemies = MySocial.GetInstance().endlessKill1_Kills - 1;
		for (int i = 1; i < MySocial.GetInstance().timeKill1_Kills; ++i) Base.timeKillList.Add(Time.time);
		First.hp = 0;
		run.Frames(3);
		Assert.True(run.Logged("ReportProgress EndlessKill1 ") && run.Logged("ReportProgress TimeKill1 "));
		// more kills within the window: TimeKill3's banner shows its image
		Until(run, bannerGone, 120);
		while (Base.timeKillList.Count < MySocial.GetInstance().timeKill3_Kills) Base.timeKillList.Add(Time.time);
		run.Frames(3);
		Assert.True(run.Logged("ReportProgress TimeKill3 ") && run.Drawn("Image960/Achievement/成就-XX时间击落架数"));
		// With 30 health the turret falls, and the endless game ends within 900 frames.
		Until(run, () => run.Drawn("Image960/pause/game over"), 900);
		Assert.True(run.Logged("ReportScore " + Base.levelScore + " to EndlessScore") && run.Logged("to TotalKilledEnemies"));
		foreach (string a in new[] { "EndlessSurvive1", "EndlessKill1", "TimeKill1" })
			Assert.Equal(1, Count(run, "ReportProgress " + a + " "));

		// a rank reached at the end of a battle
		run = Mission(1);
		Win(run);
		Assert.Equal(1, Config.GetInstance().m_rank);
		run.Frames(60);
		Assert.Equal(1, Count(run, "ReportProgress RankUp1 "));
		Assert.True(Config.GetInstance().m_achievementAchieved[(int)MyAchievement.RankUp1] == 1);
	}

	[Fact]
	public void UpgradeHintYesOpensTheArmsPanelNoIsNotShownAgain()
	{
		// With 24000 coins the upgrade hint is offered after the win.
		Action<Config> rich = c => c.m_coins = 24000;
		var run = Mission(1, save: rich);
		Win(run);
		Assert.NotNull(Field("upgradableIndicatePanel"));
		run.Frames(3, "1 tap 380 410");
		Assert.True(run.Logged("LoadLevel WarRoom"));
		Until(run, () => Application.loadedLevelName == "WarRoom", 30);
		run.Frames(3);
		Assert.True(run.Drawn("Image960/Equip/中-1"));

		run = Mission(1, save: rich);
		Win(run);
		run.Frames(3, "1 tap 580 410");
		Assert.Null(Field("upgradableIndicatePanel"));
		Assert.False(run.Logged("LoadLevel WarRoom"));
		// again: OK on the rank-up, Retry, won again: no hint
		run.Frames(6, "1 tap 480 420", "4 tap 628 590");
		Win(run);
		run.Frames(10);
		Assert.Null(Field("upgradableIndicatePanel"));
		Run.ForgetSingletons();
		// The No answer is kept in the save, so it holds after a reload.
		Assert.True(Config.GetInstance().m_upgradableIndicated);
	}

	[Fact]
	public void GameOverAsksForAnAdAndAnalyticsReachTheJavaSide()
	{
		var run = Mission(1);
		Win(run);
		Assert.Equal(1, Count(run, "Ads: would show an interstitial ad"));
		Assert.True(Config.GetInstance().gamePlayedOnce);
		string java = "Java: com.brivaren.kwgameboxunity.KWGameBoxUnityActivity.";
		// Parameters are joined by ## separators; the time played varies, so only the text up to
		// Time is matched.
		Assert.True(run.Logged(java + "flurryLogEventWithParams(PlayMissionOnce, ##Mission##1##MissionCompleted##1##CompletedFirstTime##1##Time##"));
		Assert.True(run.Logged(java + "flurryLogEventWithParams(RankUp, ##Rank##1##)") && run.Logged(java + "umengEvent(RankUp1)"));
		Assert.False(run.Logged("Flurry session not started"));

		run = Mission(0, endless: true);
		Base.playerInitHealth = 30;
		Until(run, () => run.Drawn("Image960/pause/game over"), 900);
		Assert.True(run.Logged(java + "flurryLogEventWithParams(PlayEndlessOnce, ##Time##") && run.Logged("Ads: would show an interstitial ad"));
	}
}
