/*
 * Tests the main menu and the saved settings. Menu buttons are clicked by name, and screen points
 * are tapped, through the input script. Persistence is checked by building a second Run on the
 * first run's data folder. That Run clears the singletons, so Config is read again from the saved
 * file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuAndConfigTests
{
	[Fact]
	public void LoadingGoesOnToTheMainMenuWithMusic()
	{
		// Fifteen frames let Loading hand over to Start, where the menu draws its boards and
		// starts the music.
		var run = new Run("Loading").Frames(15, "15 draws");
		Assert.True(run.Logged("level Start loaded"));
		Assert.True(run.Drawn("Image960/MainMenu/board-1"));
		Assert.True(run.Drawn("Image960/MainMenu/board-2"));
		Assert.True(run.Logged("audio play music"));

		// music off: the menu stops it
		Config.GetInstance().musicOn = false;
		run.Frames(1);
		Assert.True(run.Logged("audio stop music"));
	}

	[Fact]
	public void MenuButtonsGoToTheWarRoomOpenSettingsAndMoreGames()
	{
		var run = new Run("Start").Frames(2, "1 click btnMission2");
		Assert.False(Config.GetInstance().endlessMode);
		Assert.True(run.Logged("LoadLevel WarRoom"));

		// A new Run also resets Config, so endlessMode comes only from the button clicked.
		run = new Run("Start").Frames(2, "1 click btnEndless2");
		Assert.True(Config.GetInstance().endlessMode);
		Assert.True(run.Logged("LoadLevel WarRoom"));

		run = new Run("Start").Frames(3, "1 click btnMore2", "2 click btnSetting2");
		Assert.True(run.Logged("MoreGames"));
		Assert.True(run.Drawn("Image960/setting/设定面板"));
		// Opening settings stops game time.
		Assert.Equal(0f, Time.timeScale);

		// Android's Back key quits from the menu
		run.Frames(2, "1 key Escape");
		// A quit request also makes Run.Frames stop stepping, so later frames asked of this run do
		// not run.
		Assert.True(StandIn.QuitRequested);
	}

	[Fact]
	public void TheMenuTriesToSignInToTheSocialService()
	{
		var run = new Run("Start").Frames(2);
		// The sign-in is tried once in these two frames; the Social API answers false, which
		// MySocial logs as not signed in.
		Assert.Single(run.Log, l => l.Contains("Social: Authenticate"));
		Assert.True(run.Logged("MySocial: local user not signed in"));
	}

	[Fact]
	public void MenuButtonsHiddenBySettingsCannotBeClicked()
	{
		var run = new Run("Start").Frames(5, "1 click btnSetting2", "3 click btnMission2");
		Assert.True(run.Logged("button btnMission2 is hidden"));
		Assert.False(run.Logged("LoadLevel WarRoom"));
		// 790,110 closes the settings panel, and once it is shut the same click loads WarRoom.
		run.Frames(6, "1 tap 790 110", "4 click btnMission2");
		Assert.True(run.Logged("LoadLevel WarRoom"));
	}

	[Fact]
	public void SettingsAreChangedSavedAndLoadedOnTheNextStart()
	{
		var run = new Run("Start").Frames(3, "1 click btnSetting2", "3 draws");
		Assert.False(run.Drawn("Image960/setting/change-1"));	// the photo picker is iPhone's
		Config config = Config.GetInstance();
		Assert.True(config.musicOn && config.soundOn && config.enemyHealthBarOn && !config.controlByAcceleration);
		// the panel is centred on the 960x640 screen; placeholder art is 64x64
		run.Frames(24, "1 tap 540 370", "4 tap 310 370", "7 tap 310 440", "10 tap 420 110", "13 drag 579 242 700 242 4");
		Assert.False(config.musicOn);
		Assert.False(config.soundOn);
		Assert.False(config.enemyHealthBarOn);
		Assert.True(config.controlByAcceleration);
		Assert.Equal(10, config.accelSensiHori);
		run.Frames(4, "1 tap 790 110");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(run.Drawn("Image960/setting/设定面板"));

		// Reusing run.Data with cleared singletons makes Config read the file that holds the
		// values the panel changed.
		run = new Run("Start", RuntimePlatform.Android, run.Data);
		config = Config.GetInstance();
		Assert.True(config.configFileAlreadyExist);
		Assert.False(config.musicOn || config.soundOn || config.enemyHealthBarOn);
		Assert.True(config.controlByAcceleration);
		Assert.Equal(10, config.accelSensiHori);
		Assert.Equal(-5, config.accelSensiVert);
	}

	[Fact]
	public void ConfigStartsWithDefaultsAndReadsThemBack()
	{
		var run = new Run("Loading");
		Config config = Config.GetInstance();
		// A new data folder has no save file, so the defaults below apply.
		Assert.False(config.configFileAlreadyExist);
		Assert.Equal(5, config.m_toolNumber);
		Assert.Equal(-5, config.m_lastRatingShowedWars);
		Assert.Equal(new[] { 1, 0, 0, 1 }, config.m_gunTypesBought);
		config.m_coins = 12345;
		config.m_rank = 3;
		config.missionCompleted[4] = 1;
		config.m_doubleBountyStartTime = DateTime.Now.AddHours(-1);
		config.SaveConfig();
		// SaveConfig writes AirShooter.store into the run's data folder.
		Assert.True(File.Exists(Path.Combine(run.Data, "AirShooter.store")));

		new Run("Loading", RuntimePlatform.Android, run.Data);
		config = Config.GetInstance();
		Assert.Equal(12345, config.m_coins);
		Assert.Equal(3, config.m_rank);
		Assert.Equal(1, config.missionCompleted[4]);
		// A bounty started an hour earlier is read back as still running; the private flag is read
		// by reflection.
		Assert.True((bool)Run.Get(config, "doubleBountyStarted"));

		// a double bounty bought more than two hours ago has expired on the next start
		config.m_doubleBountyStartTime = DateTime.Now.AddHours(-3);
		config.SaveConfig();
		new Run("Loading", RuntimePlatform.Android, run.Data);
		config = Config.GetInstance();
		Assert.False((bool)Run.Get(config, "doubleBountyStarted"));
		// On loading, the expired start time is reset to DateTime.MinValue.
		Assert.Equal(DateTime.MinValue, config.m_doubleBountyStartTime);
	}
}
