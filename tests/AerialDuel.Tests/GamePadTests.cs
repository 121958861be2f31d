using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePadTests
{
	[Fact]
	public void MainMenuFrameMovesAndAOpensTheChosenButton()
	{
		var run = new Run("Start").Frames(3, "1 pad connect pocket", "3 draws");
		// the key diagram of the connected pad shows until A closes it
		Assert.True(run.Drawn("Image960/MainMenu/MOGA-Pocket"));
		// The cursor's x on the first button, compared after Right to show the cursor moved right.
		float missionX = run.Draw("Image960/GamePad/cornerSmall").rect.x;
		run.Frames(6, "1 pad A", "3 pad Right", "5 draws");
		Assert.False(run.Drawn("Image960/MainMenu/MOGA-Pocket"));
		Assert.True(run.Draw("Image960/GamePad/cornerSmall").rect.x > missionX);
		run.Frames(3, "1 pad A");
		Assert.True(Config.GetInstance().endlessMode);
		Assert.True(run.Logged("LoadLevel WarRoom"));
	}

	[Fact]
	public void PadKeysArePressedForOneFrameAndHeldUntilReleased()
	{
		new Run(null);
		MOGAGamePad pad = MOGAGamePad.Instance;
		MOGAController.Instance.Connect(1);
		MOGAController.Instance.Press((int)MOGAKeyCode.B);
		StandIn.RunFrame();
		pad.Update();
		Assert.Equal(2, pad.GetPadVersion());
		pad.Update();	// a second read in the same frame keeps the press
		Assert.True(pad.GetKey(MOGAKeyCode.B) && pad.GetKeyDown(MOGAKeyCode.B));
		// A Press lasts one frame, so the next frame must report the release.
		StandIn.RunFrame();
		pad.Update();
		Assert.False(pad.GetKey(MOGAKeyCode.B) || pad.GetKeyDown(MOGAKeyCode.B));
		Assert.True(pad.GetKeyUp(MOGAKeyCode.B));
		MOGAController.Instance.Hold((int)MOGAKeyCode.A, true);
		StandIn.RunFrame(); pad.Update();
		StandIn.RunFrame(); pad.Update();
		Assert.True(pad.GetKeyDown(MOGAKeyCode.A) && !pad.GetKey(MOGAKeyCode.A));
		// Pulling the pad while A is held must leave no key-down behind.
		MOGAController.Instance.Disconnect();
		StandIn.RunFrame(); pad.Update();
		Assert.False(pad.GetConnection() || pad.GetKeyDown(MOGAKeyCode.A));
	}

	[Fact]
	public void SettingsPanelIsWorkedByPadFromTheMenuAndThePause()
	{
		var run = new Run("Start").Frames(8, "1 pad connect pocket", "3 pad A", "5 pad Left", "7 pad A");
		Config config = Config.GetInstance();
		// The field is looked up by name, so renaming it in the game breaks this test only when it
		// runs.
		var frame = (MOGABaseUI)Run.Get(config, "mogaSettingUI");
		Assert.True(config.soundOn);	// the A that opened the panel is not read by it
		run.Frames(6, "1 pad Right", "3 pad Down", "5 pad A");
		Assert.Equal(2, frame.frameIndex);
		Assert.False(config.enemyHealthBarOn);
		run.Frames(4, "1 pad B", "3 pad Left");
		Assert.Equal(3, ((MOGABaseUI)Field<GuiMainMenu>("mogaMainMenuUI")).frameIndex);
		// Restarting on the same data shows the setting was saved, not only held in memory.
		new Run(null, RuntimePlatform.Android, run.Data);
		Assert.False(Config.GetInstance().enemyHealthBarOn);

		// from the pause panel: Settings, music off, B back to the panel, whose Resume works
		run = PadMission().Frames(20, "1 pad Start", "3 pad Down", "5 pad Down", "7 pad A", "9 pad Right", "11 pad A", "13 pad B", "15 pad Up", "17 pad Up", "19 pad A");
		Assert.False(Config.GetInstance().musicOn);
		// A timeScale of 1 shows that Resume really left the pause.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void APadConnectedInAnOpenWarRoomWorksItsWallArmsStoreAndStart()
	{
		// The War Room gets the same 40 frames as in Padded before the pad is connected.
		var run = new Run("WarRoom").Frames(40);
		run.Frames(30, "1 pad connect pocket", "3 pad Up", "5 pad Right");
		Assert.Equal(1, (int)Field<WarRoom>("curSelect"));
		run.Frames(30, "1 pad Left", "20 pad Down", "22 pad Right", "24 pad A", "26 pad X", "28 pad A");
		Assert.True(run.Logged("purchaseProduct(") && run.Logged("not paid"));
		run.Frames(50, "1 pad B", "3 pad B", "5 pad Start");
		Assert.True(run.Logged("LoadLevel Play"));
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void APadConnectedDuringABattlePausesAndResumes()
	{
		// Here the pad is connected only once the battle is running.
		var run = PadMission(false).Frames(6, "1 pad connect pocket", "3 pad Start", "6 draws");
		Assert.True(Paused(run));
		run.Frames(3, "1 pad A", "3 draws");
		Assert.False(Paused(run));
	}

	/// `level` loaded on the save set up by `setup`, with a pad that the menus have seen connected
	static Run Padded(string level, Action<Config> setup = null, bool connected = true)
	{
		var run = new Run(null);
		if (connected) MOGAController.Instance.Connect(0);
		MOGAGamePad.Instance.Update();
		setup?.Invoke(Config.GetInstance());
		Application.LoadLevel(level);
		return run.Frames(level == "WarRoom" ? 40 : 1);
	}
	static T Find<T>() where T : Component { return Run.Find<T>(); }
	static object Field<T>(string name) where T : Component { return Run.Get(Find<T>(), name); }
	static int Frame<T>(string ui) where T : Component { return ((MOGABaseUI)Field<T>(ui)).frameIndex; }
	/// <summary>
	/// Runs at most `frames` frames, stopping as soon as done holds; fails if it never holds or if
	/// any frame threw.
	/// </summary>
	static void Until(Run run, Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); ++i) run.Frames(1);
		Assert.True(done());
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void WarRoomPadTurnsTheWallPicksAGunAndStartsTheMission()
	{
		var run = Padded("WarRoom", c => { c.m_gunTypeUnlocked = 1; c.m_gunTypesBought[1] = 1; });
		Assert.Equal(3, Frame<WarRoom>("mogaMissionUI"));	// on START
		run.Frames(30, "1 pad Up", "3 pad Right");
		Assert.Equal(1, Frame<WarRoom>("mogaMissionUI"));	// on the wall
		Assert.Equal(1, (int)Field<WarRoom>("curSelect"));
		run.Frames(30, "1 pad Left");
		Assert.Equal(0, (int)Field<WarRoom>("curSelect"));
		// the gun box: A opens the stack, Down and A pick the second gun
		run.Frames(30, "1 pad Up", "3 pad A");
		Assert.True((bool)Field<WarRoom>("gunSelectPanelOpened"));
		run.Frames(30, "1 pad Down", "3 pad A");
		// 1 is the second gun, the one setup unlocked and bought.
		Assert.Equal(1, Config.GetInstance().m_gunType);
		Assert.False((bool)Field<WarRoom>("gunSelectPanelOpened"));
		run.Frames(40, "1 pad Start");
		Assert.True(run.Logged("LoadLevel Play"));
		Assert.Equal(0, Config.GetInstance().m_level);
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void WarRoomPadWorksTheArmsAndStorePanelsAndGoesBack()
	{
		var run = Padded("WarRoom", c => c.m_coins = 5000);
		Config config = Config.GetInstance();
		// A on ARMS opens the panel and does not also buy its first row
		run.Frames(4, "1 pad Right", "3 pad A");
		Assert.True((bool)Field<WarRoom>("isGamePadEquipUpdate"));
		Assert.Equal(new[] { 5000, 0 }, new[] { config.m_coins, config.m_armorLevel });
		run.Frames(8, "1 pad Down", "3 pad Down", "5 pad Up", "7 draws");
		Assert.Equal(1, Frame<WarRoom>("mogaEquipUI"));
		Assert.True(run.Drawn("Image960/GamePad/ButtonB") && run.Drawn("Image960/GamePad/ButtonX"));
		run.Frames(4, "1 pad Up", "3 pad A");
		Assert.Equal(1, config.m_armorLevel);
		Assert.True(config.m_coins < 5000);
		// X opens the store: the second row buys the fourth package (the first two are hidden)
		run.Frames(6, "1 pad X", "3 pad Down", "5 pad A");
		// The Android price list, as Android is the default platform.
		Assert.True(run.Logged("purchaseProduct(" + config.coinPriceAndroid[3].m_appStoreProductId + ")"));
		Assert.Equal(1, Frame<WarRoom>("mogaStoreUI"));
		// B goes back to ARMS, then to the mission screen
		run.Frames(16, "11 pad B", "13 pad B");
		Assert.True((bool)Field<WarRoom>("isGamePadMissionUpdate"));
		Assert.False((bool)Field<WarRoom>("isGamePadEquipUpdate") || (bool)Field<WarRoom>("isGamePadStoreUpdate"));
		Assert.Empty(StandIn.Exceptions);
	}

	static Run PadMission(bool connected = true)
	{
		var run = Padded("Play", c => { c.m_level = 1; c.endlessMode = false; }, connected);
		// Waits up to 300 frames for the first enemy, so the mission has begun before the pad
		// acts.
		Until(run, () => Find<EnemyBase>().EnemyList?.Count > 0, 300);
		return run;
	}
	/// <summary>
	/// Counts as paused only with the clock stopped and the Resume image drawn.
	/// </summary>
	static bool Paused(Run run) { return Time.timeScale == 0f && run.Drawn("Image960/pause/resume"); }

	[Fact]
	public void PlayPadFiresLaunchesRepairsAimsAndPauses()
	{
		var run = PadMission();
		Player turret = Find<Player>();
		Gun gun = Find<Gun>();
		run.Frames(3, "1 pad R2 down");
		Assert.True(gun.sound.isPlaying);
		run.Frames(3, "1 pad R2 up");
		Assert.False(gun.sound.isPlaying);
		run.Frames(2, "1 pad L1");
		Assert.True(run.Logged("audio play missileFireSound"));
		// m_health is private; setting it below full gives the repair something to add.
		typeof(Player).GetField("m_health", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(turret, 100f);
		run.Frames(2, "1 pad X");
		Assert.True(turret.health > 100 && run.Logged("audio play repairSound"));
		// the stick turns the turret, the d-pad turns it back and tilts the gun
		run.Frames(5, "1 pad axis X 0.5", "4 pad axis X 0");
		float yaw = (float)Field<PlayUI>("yaw");
		Assert.True(yaw > 0);
		run.Frames(4, "1 pad Left down", "2 pad Down down", "4 pad Left up", "4 pad Down up");
		// The d-pad Left undoes the stick's turn to within three decimals.
		Assert.Equal(0f, (float)Field<PlayUI>("yaw"), 3);
		Assert.True((float)Field<PlayUI>("pitch") > 0);
		// Start pauses, and the same press does not resume at once
		run.Frames(3, "1 pad Start", "3 draws");
		Assert.True(Paused(run));
		run.Frames(3, "1 pad Start", "3 draws");
		Assert.False(Paused(run));
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void PlayPadWorksThePausePanelAndADisconnectPauses()
	{
		var run = PadMission();
		run.Frames(8, "1 pad Start", "3 pad Down", "5 pad A", "7 draws");	// Restart
		Assert.False(Paused(run));
		// The plane sound plays again once the restarted mission begins.
		Assert.True(run.Logged("audio play myPlaneSound"));
		// The pad is pulled at frame 1; by frame 20 the game must have paused itself.
		run.Frames(20, "1 pad disconnect", "20 draws");
		Assert.True(Paused(run));
		// back on, the pad works the pause panel that the disconnect opened
		run.Frames(6, "1 pad connect pocket", "3 pad Down", "4 draws");
		Assert.Equal(1, Find<PlayUI>().mogaPauseUI.frameIndex);
		Assert.True(run.Drawn("Image960/GamePad/cornerSmall"));
		run.Frames(4, "1 pad Up", "3 pad A");
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(StandIn.Exceptions);
		// pulled again, it pauses once: Resume by touch plays on without the pad
		run.Frames(45, "20 pad disconnect", "45 draws");
		Assert.True(Paused(run));
		run.Frames(30, "1 tap 479 154", "30 draws");
		Assert.False(Paused(run));
	}

	[Fact]
	public void PlayPadAnswersTheUpgradeHintRankUpAndGameOver()
	{
		var run = PadMission();
		EnemyBase enemies = Find<EnemyBase>();
		// One kill ends the mission, and hp 0 makes the first enemy that kill.
		enemies.maxKilledEnemies = 1;
		((Enemy)enemies.EnemyList[0]).hp = 0;
		// Up to 300 frames for the hint's No button to appear.
		Until(run, () => run.Drawn("Image960/MessageBox/no"), 300);
		Assert.True(run.Drawn("Image960/pause/rank up"));
		run.Frames(4, "1 pad B", "3 draws");	// No to the hint
		Assert.False(run.Drawn("Image960/MessageBox/no"));
		Assert.True(run.Drawn("Image960/pause/rank up"));
		run.Frames(4, "1 pad A", "3 draws");	// OK to the rank-up
		Assert.False(run.Drawn("Image960/pause/rank up"));
		Assert.True(run.Drawn("Image960/pause/MissionCompleted"));
		run.Frames(4, "1 pad Right", "3 pad Left");
		Assert.Equal(0, Find<PlayUI>().mogaGameOverUI.frameIndex);
		run.Frames(4, "1 pad A");	// War Room
		Assert.True(run.Logged("LoadLevel WarRoom"));
		Assert.Empty(StandIn.Exceptions);
	}
}
