/*
 * Tests the war room scene. Each test either arranges Config through Room's setup callback, or
 * saves a Config and starts from the main menu. It then steps frames with taps, drags and key
 * presses at the coordinates listed below, and reads WarRoom's private fields through Run.Get. The
 * wall has six faces: Turn drags it one face per call, and Front reports the front face's mission
 * title, or its texture name when the title is empty. Persistence is checked by building a new Run
 * on the same data folder and reading Config again. Store tests set flags on the purchase and
 * receipt classes, then wait in real time for the answer.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The war room on a 960x640 Android screen. Where things are (see `draws`): START 480,576,
// MENU 241,576, ARMS 718,576, achievements 89,57, leaderboard 185,57, the gun stack 822,40,
// a popup's OK 480,430; in the ARMS panel BACK 240,584 and STORE 720,584.
public class WarRoomTests
{
	/// <summary>
	/// A 320-px drag to the left over 8 frames; Right is its mirror and turns the wall back one
	/// face.
	/// </summary>
	const string Left = "drag 600 320 280 320 8";	// turns the wall one face on
	const string Right = "drag 280 320 600 320 8";

	/// the war room on a save set up by `setup`, its doors open
	static Run Room(Action<Config> setup = null, bool endless = false)
	{
		// setup runs after the Run exists and before any frame is stepped. endlessMode is set
		// before setup, so setup may still change it. The 40 frames let the doors open before any
		// input.
		var run = new Run("WarRoom");
		Config c = Config.GetInstance();
		c.endlessMode = endless;
		setup?.Invoke(c);
		return run.Frames(40);
	}
	static WarRoom Wr() { return Run.Find<WarRoom>(); }
	/// <summary>
	/// Reads a private WarRoom member by name.
	/// </summary>
	static object Field(string name) { return Run.Get(Wr(), name); }
	/// what the face in front shows: the mission title, or the texture in endless mode
	static string Front()
	{
		// curSide is the index of the front face, and the title and side arrays are indexed by it.
		int side = (int)Field("curSide");
		string t = Wr().title[side].text;
		// Endless scenes have an empty title, so for them the face's texture name is returned
		// instead, for example WarroomBG/TopSecret.
		return t != "" ? t : Wr().side[side].GetComponent<Renderer>().material.mainTexture.name;
	}
	static string Label(string field) { return ((KWLabel)Field(field)).text; }
	static void Rank(Config c, int rank)
	{
		// Sets the rank together with the last unlocked earth mission and scene from Config's
		// per-rank tables, as if the player had earned that rank.
		c.m_rank = rank;
		c.m_lastEarthMissionUnlocked = c.unlockedMissionOfRank[rank];
		c.m_lastEarthScenesUnlocked = c.unlockedSceneOfRank[rank];
	}
	/// turn the wall one face at a time, `n` times; the faces shown after each turn
	static string[] Turn(Run run, int n, string dir = Left)
	{
		var faces = new string[n];
		// Each turn gets 25 frames to settle before the front face is read, so faces holds one
		// entry per turn, in order.
		for (int i = 0; i < n; i++) { run.Frames(25, "1 " + dir); faces[i] = Front(); }
		return faces;
	}
	/// step frames until the store has its answer (the receipt server answers in real time)
	static void WaitForTheStore(Run run)
	{
		// Polls for at most 500 frames with a 10 ms sleep after each, about five seconds. It
		// returns without failing if no answer comes, so the caller's checks decide the outcome.
		for (int i = 0; i < 500 && !Config.GetInstance().iapBuyResultReceived; i++) { run.Frames(1); System.Threading.Thread.Sleep(10); }
	}
	/// scroll the ARMS panel up by `dy` slowly enough not to fling it
	static string Scroll(int dy) { return "drag 480 500 480 " + (500 - dy) + " " + dy / 10; }

	[Fact]
	public void EnteringFromTheMenuOpensTheDoorsOnTheHudOfTheSave()
	{
		// Config is saved from a bare Run, and the next Run reuses its data folder, so the menu
		// and the war room read this save from storage.
		var run = new Run(null);
		Config c = Config.GetInstance();
		Rank(c, 2);
		c.m_experience = 123;
		c.m_coins = 4567;
		c.SaveConfig();
		run = new Run("Start", RuntimePlatform.Android, run.Data).Frames(15, "1 click btnMission2");
		Assert.True(run.Logged("level WarRoom loaded"));
		// The draws step at frame 10 captures what is drawn, and the closed door is among it.
		run.Frames(10, "10 draws");
		Assert.True(run.Drawn("Image960/WarRoom/门-1"));
		// Thirty frames later the door sound has played and the door image is gone.
		run.Frames(30, "30 draws");
		Assert.True(run.Logged("audio play doorOpenSound"));
		Assert.False(run.Drawn("Image960/WarRoom/门-1"));
		Assert.True(run.Drawn("Image960/军衔/军衔-2"));
		Assert.True(run.Drawn("Image960/军衔/军衔名-2"));
		// The experience bar fills to 123/2200, about 0.0559.
		Assert.Equal("123/2200", Label("xpNumber"));
		Assert.Equal(123f / 2200f, ((KWProgressBar)Field("xpProgress")).progress, 4);
		Assert.Equal("4567", Label("coinsNumber"));
		Assert.Equal("Training", Front());
	}

	[Fact]
	public void TurningToALockedMissionShowsItsRankAndStartSavesAnUnlockedOne()
	{
		var run = Room(c => Rank(c, 1));	// missions 0-2 open, 3 and 4 locked
		// Three left turns from the first face bring Mission 3 to the front.
		run.Frames(60, "1 " + Left, "20 " + Left, "40 " + Left);
		Assert.Equal("Mission 3", Front());
		Assert.True(run.Logged("audio play wallMovingSound"));
		// START on a locked mission does not load anything; it shows the rank that unlocks the
		// mission, with an OK button.
		run.Frames(5, "1 tap 480 576", "5 draws");
		Assert.Equal("Rank up to First Lieutenant \nto unlock this mission.", Label("lockedMissionLabel"));
		Assert.True(run.Drawn("Image960/MessageBox/OK-1"));
		run.Frames(5, "1 tap 480 430", "5 draws");
		Assert.False(run.Drawn("Image960/MessageBox/OK-1"));
		Assert.False(run.Logged("LoadLevel"));

		// back one face and a tap on it starts mission 2
		run.Frames(30, "1 " + Right);
		Assert.Equal("Mission 2", Front());
		// A tap on the middle of the wall starts the front mission, just as START does.
		run.Frames(30, "1 tap 480 320");
		Assert.True(run.Logged("LoadLevel Play"));
		// A new Run on the same data reloads Config, which shows that level 2 was saved.
		new Run(null, RuntimePlatform.Android, run.Data);
		Assert.Equal(2, Config.GetInstance().m_level);
	}

	[Fact]
	public void AFlickTurnsTheWallFurtherThanItsDrag()
	{
		var run = Room(c => Rank(c, 5));
		// The same 200 px is dragged fast over 2 frames and then back slowly over 12. Different
		// faces are reached, so the turn depends on the drag's speed and not only its length.
		run.Frames(40, "1 drag 700 320 500 320 2");
		Assert.Equal("Mission 2", Front());
		run.Frames(40, "1 drag 500 320 700 320 12");
		Assert.Equal("Mission 1", Front());
	}

	[Fact]
	public void EndlessModeListsTheEndlessScenes()
	{
		var run = new Run(null);
		Rank(Config.GetInstance(), 1);	// scenes 0 and 1 open, 2 and 3 locked
		Config.GetInstance().SaveConfig();
		// Entering through the menu's endless button puts the wall in endless mode, so the faces
		// show scene textures.
		run = new Run("Start", RuntimePlatform.Android, run.Data).Frames(60, "1 click btnEndless2");
		Assert.Equal(new[] { "WarroomBG/黄昏", "WarroomBG/阴天", "WarroomBG/月夜", "WarroomBG/TopSecret", "WarroomBG/正午" }, Turn(run, 5));
		// Seven turns in all bring a locked scene to the front, and START then names the rank that
		// unlocks it.
		Turn(run, 2);
		run.Frames(5, "1 tap 480 576");
		Assert.Equal("You must rank up to First Lieutenant \nto unlock this scene.", Label("lockedSceneLabel"));
		run.Frames(30, "1 tap 480 430", "5 " + Right);
		// After OK and one turn back, START loads Play with scene 1 saved in Config.
		run.Frames(30, "1 tap 480 576");
		Assert.True(run.Logged("LoadLevel Play"));
		Assert.Equal(1, Config.GetInstance().m_scene);
	}

	[Fact]
	public void MenuAndAndroidBackLeaveForTheMainMenu()
	{
		var run = Room().Frames(30, "1 tap 241 576");
		Assert.True(run.Logged("LoadLevel Start"));

		// Back closes the store, then the ARMS panel, then leaves
		run = Room().Frames(10, "1 tap 718 576", "5 tap 720 584");
		Assert.True(((KWWidget)Field("storePanel")).visible);
		// Each Escape closes only the innermost open panel; only with both panels closed does it
		// load Start.
		run.Frames(3, "1 key Escape");
		Assert.False(((KWWidget)Field("storePanel")).visible);
		Assert.True(((KWWidget)Field("equipPanel")).visible);
		run.Frames(3, "1 key Escape");
		Assert.False(((KWWidget)Field("equipPanel")).visible);
		Assert.False(run.Logged("LoadLevel"));
		run.Frames(30, "1 key Escape");
		Assert.True(run.Logged("LoadLevel Start"));
	}

	[Fact]
	public void GunPickerChoosesABoughtGunAndSavesIt()
	{
		// With gun 2 bought, the tutorial arrow points at the gun stack until the picker has been
		// opened.
		var run = Room(c => c.m_gunTypesBought[2] = 1).Frames(1, "1 draws");
		Assert.True(run.Drawn("Image960/Other/TutorialArrow"));
		run.Frames(20, "1 tap 822 40", "20 draws");
		Assert.True(run.Drawn("Image960/WarRoom/枪3-1"));
		Assert.False(run.Drawn("Image960/Other/TutorialArrow"));
		// The entry at y=104 picks gun index 2 and closes the picker.
		run.Frames(20, "1 tap 822 104");
		Assert.Equal(2, Config.GetInstance().m_gunType);
		Assert.False((bool)Field("gunSelectPanelOpened"));
		new Run(null, RuntimePlatform.Android, run.Data);
		Assert.Equal(2, Config.GetInstance().m_gunType);
		// The reload shows that the picker's first opening was saved as well.
		Assert.True(Config.GetInstance().m_gunSelectPanelOpenedOnce);
	}

	[Fact]
	public void ArmsPanelUpgradesAndBuysForCoinsAndSaves()
	{
		var run = Room(c => { c.m_coins = 100000; c.m_gunTypeUnlocked = 1; c.m_gunBarrelCoolerLevels[1] = 2; });
		Config cf = Config.GetInstance();
		// armor, missile load time, missile slots; then the repair tool and its slots
		run.Frames(20, "1 tap 718 576", "5 tap 687 207", "10 tap 687 372", "15 tap 687 507");
		// The three purchases leave 95000 of the 100000 coins, and the next armor level is then
		// priced at 20000.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { cf.m_armorLevel, cf.m_missileLoadLevel, cf.m_missileSlots });
		Assert.Equal(95000, cf.m_coins);
		Assert.Equal("95000", Label("equipTotalCoins"));
		Assert.Equal("20000", Label("armorLevelUpgradeCoins"));
		Assert.True(((KWSprite[])Field("armorLevel"))[0].visible);
		// The 300-px scroll reaches the tool rows; the two taps bring the tool count to 6 and the
		// tool slots to 1.
		run.Frames(50, "1 " + Scroll(300), "40 tap 687 372", "45 tap 687 512");
		Assert.Equal(6, cf.m_toolNumber);
		Assert.Equal(1, cf.m_toolSlots);
		// double bounty, with its two-hour countdown
		run.Frames(50, "1 " + Scroll(300), "40 tap 687 340");
		Assert.True(cf.doubleBountyStarted);
		// Seconds after buying, the countdown reads 01:59:5x, and the buy button stays disabled
		// while it runs.
		Assert.StartsWith("01:59:5", Label("doubleBountyTime"));
		Assert.False(((KWButton)Field("doubleBountyBuy")).enable);
		// the light gun's damage, speed and cooler, and the middle gun bought
		run.Frames(90, "1 " + Scroll(300), "35 " + Scroll(300), "70 tap 692 52", "75 tap 692 192", "80 tap 692 332", "85 tap 722 492");
		Assert.Equal(new[] { 1, 1, 1 }, new[] { cf.m_bulletDamageLevels[0], cf.m_bulletSpeedLevels[0], cf.m_gunBarrelCoolerLevels[0] });
		Assert.Equal(1, cf.m_gunTypesBought[1]);
		Assert.True(((KWButton[])Field("gunBulletDamageLevelUpgrade"))[1].enable);
		Assert.Equal("4000", ((KWLabel[])Field("gunCoolerLevelUpgradeCoins"))[1].text);	// its third cooler, as its third damage and speed
		// Across the tool, bounty and gun purchases, coins fell by 8150, from 95000 to 86850.
		Assert.Equal(86850, cf.m_coins);

		// A new Run on the same data shows that every purchase above was saved.
		new Run(null, RuntimePlatform.Android, run.Data);
		cf = Config.GetInstance();
		Assert.Equal(86850, cf.m_coins);
		Assert.Equal(new[] { 1, 1, 1, 1, 6 }, new[] { cf.m_armorLevel, cf.m_missileLoadLevel, cf.m_missileSlots, cf.m_toolSlots, cf.m_toolNumber });
		Assert.Equal(new[] { 1, 1, 0, 1 }, cf.m_gunTypesBought);
		Assert.Equal(1, cf.m_bulletDamageLevels[0]);
		Assert.True((bool)Run.Get(cf, "doubleBountyStarted"));
	}

	[Fact]
	public void ArmsWithTooFewCoinsOffersTheStoreAndChangesNothing()
	{
		// The 500-coin save is written first, so the reload below can show that nothing was spent.
		var run = Room(c => { c.m_coins = 500; c.SaveConfig(); });
		run.Frames(10, "1 tap 718 576", "5 tap 687 507", "10 draws");	// missile slots cost 2000
		// With too few coins a yes/no message appears, and the tap on it opens the coin store.
		Assert.True(run.Drawn("Image960/MessageBox/yes-1"));
		run.Frames(5, "1 tap 360 400", "5 draws");
		Assert.True(run.Drawn("Image960/Equip/store-上"));
		new Run(null, RuntimePlatform.Android, run.Data);
		Assert.Equal(new[] { 500, 0 }, new[] { Config.GetInstance().m_coins, Config.GetInstance().m_missileSlots });
	}

	[Fact]
	public void ANewPlayerSeesNoCoinsAndTheRankThatUnlocksEndlessScene1()
	{
		// With no setup and endless mode on, a new save shows 0 coins.
		var run = Room(null, true);
		Assert.Equal("0", Label("coinsNumber"));
		Turn(run, 1);
		run.Frames(5, "1 tap 480 576");
		// The first scene past the starting face stays locked until Second Lieutenant.
		Assert.Equal("You must rank up to Second Lieutenant \nto unlock this scene.", Label("lockedSceneLabel"));
	}

	[Fact]
	public void HelpTipsOpenAndCloseAndAFullGunUpgradeIsReportedOnce()
	{
		// Damage is one level short of full, while speed and cooler are already at 3.
		var run = Room(c => { c.m_coins = 10000; c.m_bulletDamageLevels[0] = 2; c.m_bulletSpeedLevels[0] = c.m_gunBarrelCoolerLevels[0] = 3; });
		// The tap at (288,166) opens a help tip dialog.
		run.Frames(10, "1 tap 718 576", "5 tap 288 166", "10 draws");
		Assert.True(run.Drawn("Image960/Equip/对话框"));
		// the next touch only closes the tip
		run.Frames(5, "1 tap 687 207", "5 draws");
		Assert.False(run.Drawn("Image960/Equip/对话框"));
		// Armor stayed at 0, so the tap that closed the tip bought nothing.
		Assert.Equal(0, Config.GetInstance().m_armorLevel);

		// Two 450-px scrolls reach the light gun's damage button. Raising it to 3 completes the
		// gun and shows the achievement banner.
		run.Frames(110, "1 " + Scroll(450), "50 " + Scroll(450), "100 tap 692 352", "105 draws");
		Assert.Equal(3, Config.GetInstance().m_bulletDamageLevels[0]);
		Assert.True(run.Drawn("Image960/Achievement/成就-轻机枪升级"));
		// another purchase does not report it again
		run.Frames(10, "1 tap 687 72");
		Assert.True(Config.GetInstance().doubleBountyStarted);
		// Over both purchases the progress is reported once, and the reload finds it recorded as
		// achieved.
		Assert.Single(run.Log, l => l.Contains("Social: ReportProgress FullUpgradeGun1"));
		new Run(null, RuntimePlatform.Android, run.Data);
		Assert.Equal(1, Config.GetInstance().m_achievementAchieved[(int)MyAchievement.FullUpgradeGun1]);
	}

	[Fact]
	public void TopSecretReleasedFromArmsPutsTheSpaceMissionsOnTheWall()
	{
		var run = Room(c => { Rank(c, 5); c.m_coins = 20000; });
		// One turn right from the opening face shows the top secret face.
		Assert.Equal(new[] { "WarroomBG/TopSecret" }, Turn(run, 1, Right));
		// START on it offers the release; Yes opens ARMS at the top secret
		run.Frames(20, "1 tap 480 576", "5 tap 380 440", "10 tap 702 452");
		Assert.True(Config.GetInstance().m_topSecretUnlocked);
		Assert.Equal(10000, Config.GetInstance().m_coins);
		// BACK returns to the wall, which now opens on the first space mission, level 17.
		run.Frames(5, "1 tap 240 584");
		Assert.Equal("Space Mission 1", Front());
		run.Frames(30, "1 tap 480 576");
		Assert.True(run.Logged("LoadLevel Play"));
		Assert.Equal(17, Config.GetInstance().m_level);
	}

	[Fact]
	public void CoinStoreBuysNothingUnpaidAndAddsAVerifiedPurchase()
	{
		var run = Room(c => c.m_coins = 100).Frames(10, "1 tap 718 576", "5 tap 720 584");
		// The tap buys coin package 3. The waiting icon shows while the purchase is pending, and
		// the unpaid purchase adds nothing.
		run.Frames(2, "1 tap 703 171");
		Assert.True(run.Drawn("Image960/Equip/等待图标"));
		run.Frames(5, "5 draws");
		Assert.True(run.Logged("GoogleIAB: purchaseProduct(cn.solneno.aerialduel.coinpackage3) not paid"));
		Assert.False(run.Drawn("Image960/Equip/等待图标"));
		Assert.Equal(100, Config.GetInstance().m_coins);

		// a paid purchase is verified by the server and its coins are added and saved
		Prime31.GoogleIAB.nextPurchasePaid = true;
		ReceiptServer.nextReceiptVerified = true;
		run.Frames(3, "1 tap 703 171");
		WaitForTheStore(run);
		run.Frames(2, "2 draws");
		Assert.True(run.Logged("Product:cn.solneno.aerialduel.coinpackage3    Result:++++"));
		Assert.False(run.Drawn("Image960/Equip/等待图标"));
		Assert.Equal(8100, Config.GetInstance().m_coins);
		Assert.Equal("8100", Label("storeTotalCoins"));
		new Run(null, RuntimePlatform.Android, run.Data);
		Assert.Equal(8100, Config.GetInstance().m_coins);
	}

	[Fact]
	public void AchievementsAndLeaderboardButtonsOpenTheSocialViews()
	{
		// The two taps open the achievements view and the leaderboard view.
		var run = Room().Frames(10, "1 tap 89 57", "5 tap 185 57");
		Assert.True(run.Logged("Social: ShowAchievementsUI"));
		Assert.True(run.Logged("Social: ShowLeaderboardUI"));
	}

	[Fact]
	public void APaidPurchaseTheServerDoesNotVerifyAddsNoCoins()
	{
		var run = Room(c => c.m_coins = 100).Frames(10, "1 tap 718 576", "5 tap 720 584");
		Prime31.GoogleIAB.nextPurchasePaid = true;
		run.Frames(3, "1 tap 703 171");
		WaitForTheStore(run);
		// The purchase is paid but its receipt is not verified, so the failure is logged and coins
		// stay at 100.
		Assert.True(run.Logged("Receiption verify failed!"));
		Assert.Equal(100, Config.GetInstance().m_coins);
		// the receipt is not asked about again on the next start
		run = new Run("WarRoom", RuntimePlatform.Android, run.Data).Frames(5);
		Assert.False(run.Logged("Unconfirmed product:"));
	}

	[Fact]
	public void TheWallOpensAtTheSavedMissionOrScene()
	{
		// A saved level 17 with the top secret open makes the wall open on Space Mission 1.
		var run = Room(c => { Rank(c, 3); c.m_topSecretUnlocked = true; c.m_level = 17; });
		Assert.Equal("Space Mission 1", Front());
		run.Frames(30, "1 tap 480 576");
		Assert.True(run.Logged("LoadLevel Play"));
		Assert.Equal(17, Config.GetInstance().m_level);
		// In endless mode the saved scene 6 is the face shown first.
		Room(c => { Rank(c, 1); c.m_topSecretUnlocked = true; c.m_scene = 6; }, true);
		Assert.Equal("WarroomBG/太空02_飞碟", Front());
	}

	/// <summary>
	/// faces is how many distinct faces are reached by turning left from the face shown after the
	/// release; next is the first of them.
	/// </summary>
	[Theory]
	[InlineData(false, 9, 21, "Space Mission 2")]	// missions 0-15 open, 16 locked
	[InlineData(false, 10, 21, "Space Mission 2")]	// every earth mission open
	[InlineData(true, 1, 6, "WarroomBG/太空02_飞碟")]	// scenes 0 and 1 open, 2 and 3 locked, 4 not shown
	[InlineData(true, 5, 7, "WarroomBG/太空02_飞碟")]	// scenes 0-3 open, 4 locked
	public void AfterTheReleaseTheWallListsEachMissionOrSceneOnceInOrder(bool endless, int rank, int faces, string next)
	{
		var run = Room(c => { Rank(c, rank); c.m_coins = 20000; }, endless);
		Turn(run, 1, Right);	// the top secret face, past the first one
		run.Frames(20, "1 tap 480 576", "5 tap 380 440", "10 tap 702 452", "15 tap 240 584");
		Assert.True(Config.GetInstance().m_topSecretUnlocked);
		string first = Front();
		// The wall is turned left faces times, then right faces times. The left run has no
		// repeats, and the right run retraces it to the start: with left A,B,C, right must be
		// B,A,first.
		string[] left = Turn(run, faces), right = Turn(run, faces, Right);
		Assert.Equal(next, left[0]);
		Assert.Equal(faces, left.Distinct().Count());
		Assert.Equal(new[] { first }.Concat(left.Take(faces - 1)), right.Reverse());
		Assert.Empty(StandIn.Exceptions);
	}

	[Fact]
	public void CompletedMarksFollowTheMissionsTheFacesShow()
	{
		// Level 18 is in front, with missions 17 and 19 completed.
		var run = Room(c => { Rank(c, 3); c.m_topSecretUnlocked = true; c.m_level = 18; c.missionCompleted[17] = c.missionCompleted[19] = 1; });
		int side = (int)Field("curSide");
		GameObject[] done = Wr().sideCompleted;
		Assert.Equal("Space Mission 2", Front());
		// Of the six faces, (side+5)%6 holds mission 17 and (side+1)%6 holds mission 19, both
		// marked done; the front face, 18, is not.
		Assert.Equal(new[] { true, false, true }, new[] { done[(side + 5) % 6].activeSelf, done[side].activeSelf, done[(side + 1) % 6].activeSelf });
		Turn(run, 1);
		Assert.Equal("Space Mission 3", Front());
		// After one left turn, face side+1 is in front, showing mission 19 with its mark still on.
		Assert.True(done[(side + 1) % 6].activeSelf);
	}
}
