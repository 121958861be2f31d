using UnityEngine;

// The values index Config.m_achievementAchieved (int[38]), so there must be 38
// of them, numbered 0..37, and the order must not change once saves exist.
public enum MyAchievement
{
	AllTaskCompleted = 0,
	TopSecretTaskCompleted,
	RankUp1,
	RankUp2,
	RankUp3,
	RankUp4,
	EndlessKill1,
	EndlessKill2,
	EndlessKill3,
	EndlessKill4,
	EndlessKill5,
	EndlessKill6,
	EndlessSurvive1,
	EndlessSurvive2,
	EndlessSurvive3,
	EndlessSurvive4,
	EndlessSurvive5,
	TotalKill1,
	TotalKill2,
	TotalKill3,
	TotalKill4,
	TotalKill5,
	TotalKill6,
	TotalKill7,
	TimeKill1,
	TimeKill2,
	TimeKill3,
	RepairTimes1,
	RepairTimes2,
	RepairTimes3,
	UseMissileTimes1,
	UseMissileTimes2,
	UseMissileTimes3,
	UseMissileTimes4,
	FullUpgradeGun1,
	FullUpgradeGun2,
	FullUpgradeGun3,
	FullUpgradeGun4		// 37
}

/// <summary>
/// The member names are sent as leaderboard IDs, so they must match the IDs set up on the platform.
/// Renaming a member changes what gets reported.
/// </summary>
public enum MyLeaderboard
{
	EndlessScore,
	EndlessTopSecretScore,
	TotalKilledEnemies
}

public struct AchieveInfo
{
	public string achieveDesc;
}

// Achievements and leaderboards through Unity's Social API (Game Center / Google Play Games).
public class MySocial
{
	// Ranks (Config.m_rank) that give the rank achievements. Rank n unlocks the missions
	// in Config.unlockedMissionOfRank[n]; WarRoom's locked-mission texts name them:
	// 1 Second Lieutenant, 4 Major, 7 Brigadier General (= Config.rankForReleasingTopSecret).
	// 11 is the last rank (Config.maxRanks), the five-star general of the achievement image.
	public readonly int rankup1_Rank = 1;
	public readonly int rankup2_Rank = 4;
	public readonly int rankup3_Rank = 7;
	public readonly int rankup4_Rank = 11;

	// Enemies shot down in one endless battle.
	public readonly int endlessKill1_Kills = 50;
	public readonly int endlessKill2_Kills = 100;
	public readonly int endlessKill3_Kills = 150;
	public readonly int endlessKill4_Kills = 200;
	public readonly int endlessKill5_Kills = 300;
	public readonly int endlessKill6_Kills = 500;

	// Seconds survived in one endless battle.
	public readonly int endlessSurvive1_Time = 120;
	public readonly int endlessSurvive2_Time = 300;
	public readonly int endlessSurvive3_Time = 600;
	public readonly int endlessSurvive4_Time = 900;
	public readonly int endlessSurvive5_Time = 1200;

	// Enemies shot down in all battles (Config.m_totalKilledEnemies).
	public readonly int totalKill1_Kills = 100;
	public readonly int totalKill2_Kills = 500;
	public readonly int totalKill3_Kills = 1000;
	public readonly int totalKill4_Kills = 2000;
	public readonly int totalKill5_Kills = 5000;
	public readonly int totalKill6_Kills = 10000;
	public readonly int totalKill7_Kills = 20000;

	// Enemies shot down within timeKill_Time seconds (EnemyBase.timeKillList).
	// EnemyBase also tracks 5 and 15 second windows for statistics; 10 sits between them.
	public readonly float timeKill_Time = 10.0f;
	public readonly int timeKill1_Kills = 5;
	public readonly int timeKill2_Kills = 8;
	public readonly int timeKill3_Kills = 12;

	// Repairs used in all battles (Config.m_repairTimes).
	public readonly int repair1_Times = 10;
	public readonly int repair2_Times = 50;
	public readonly int repair3_Times = 100;

	// Missiles fired in all battles (Config.m_useMissileTimes).
	public readonly int useMissile1_Times = 10;
	public readonly int useMissile2_Times = 50;
	public readonly int useMissile3_Times = 100;
	public readonly int useMissile4_Times = 200;

	// One entry per MyAchievement, indexed by (int)achievement. The banner
	// (Config.GetAchievementPanel) shows the text on one line of a 700 px wide label
	// in an ASCII-only font, so every text stays ASCII and short.
	public readonly AchieveInfo[] achieveInfo;

	#region Singleton
	private static MySocial singleton;

	private MySocial()
	{
		// The array is sized from the enum, so a member with no SetDesc call below keeps a null
		// achieveDesc.
		achieveInfo = new AchieveInfo[System.Enum.GetValues(typeof(MyAchievement)).Length];

		SetDesc(MyAchievement.AllTaskCompleted, "Complete all missions");
		SetDesc(MyAchievement.TopSecretTaskCompleted, "Complete all Top Secret missions");

		SetDesc(MyAchievement.RankUp1, "Rank up to Second Lieutenant");
		SetDesc(MyAchievement.RankUp2, "Rank up to Major");
		SetDesc(MyAchievement.RankUp3, "Rank up to Brigadier General");
		SetDesc(MyAchievement.RankUp4, "Rank up to Five-Star General");

		SetEndlessKillDesc(MyAchievement.EndlessKill1, endlessKill1_Kills);
		SetEndlessKillDesc(MyAchievement.EndlessKill2, endlessKill2_Kills);
		SetEndlessKillDesc(MyAchievement.EndlessKill3, endlessKill3_Kills);
		SetEndlessKillDesc(MyAchievement.EndlessKill4, endlessKill4_Kills);
		SetEndlessKillDesc(MyAchievement.EndlessKill5, endlessKill5_Kills);
		SetEndlessKillDesc(MyAchievement.EndlessKill6, endlessKill6_Kills);

		SetEndlessSurviveDesc(MyAchievement.EndlessSurvive1, endlessSurvive1_Time);
		SetEndlessSurviveDesc(MyAchievement.EndlessSurvive2, endlessSurvive2_Time);
		SetEndlessSurviveDesc(MyAchievement.EndlessSurvive3, endlessSurvive3_Time);
		SetEndlessSurviveDesc(MyAchievement.EndlessSurvive4, endlessSurvive4_Time);
		SetEndlessSurviveDesc(MyAchievement.EndlessSurvive5, endlessSurvive5_Time);

		SetTotalKillDesc(MyAchievement.TotalKill1, totalKill1_Kills);
		SetTotalKillDesc(MyAchievement.TotalKill2, totalKill2_Kills);
		SetTotalKillDesc(MyAchievement.TotalKill3, totalKill3_Kills);
		SetTotalKillDesc(MyAchievement.TotalKill4, totalKill4_Kills);
		SetTotalKillDesc(MyAchievement.TotalKill5, totalKill5_Kills);
		SetTotalKillDesc(MyAchievement.TotalKill6, totalKill6_Kills);
		SetTotalKillDesc(MyAchievement.TotalKill7, totalKill7_Kills);

		SetTimeKillDesc(MyAchievement.TimeKill1, timeKill1_Kills);
		SetTimeKillDesc(MyAchievement.TimeKill2, timeKill2_Kills);
		SetTimeKillDesc(MyAchievement.TimeKill3, timeKill3_Kills);

		SetDesc(MyAchievement.RepairTimes1, "Repair your turret " + repair1_Times + " times");
		SetDesc(MyAchievement.RepairTimes2, "Repair your turret " + repair2_Times + " times");
		SetDesc(MyAchievement.RepairTimes3, "Repair your turret " + repair3_Times + " times");

		SetDesc(MyAchievement.UseMissileTimes1, "Fire " + useMissile1_Times + " missiles");
		SetDesc(MyAchievement.UseMissileTimes2, "Fire " + useMissile2_Times + " missiles");
		SetDesc(MyAchievement.UseMissileTimes3, "Fire " + useMissile3_Times + " missiles");
		SetDesc(MyAchievement.UseMissileTimes4, "Fire " + useMissile4_Times + " missiles");

		// gun order as in Config.gunName
		SetDesc(MyAchievement.FullUpgradeGun1, "Fully upgrade the Light Machine Gun");
		SetDesc(MyAchievement.FullUpgradeGun2, "Fully upgrade the Middle Machine Gun");
		SetDesc(MyAchievement.FullUpgradeGun3, "Fully upgrade the Heavy Machine Gun");
		SetDesc(MyAchievement.FullUpgradeGun4, "Fully upgrade the Space Gun");

		// nothing is reported or shown until the local user is signed in
		Social.localUser.Authenticate(delegate(bool success)
		{
			Debug.Log("MySocial: local user " + (success ? "signed in" : "not signed in"));
		});
	}

	public static MySocial GetInstance()
	{
		// The first call builds the instance, which fills the texts and starts sign-in. Later
		// calls return that same object.
		if(singleton == null)
			singleton = new MySocial();
		return singleton;
	}
	#endregion

	// Marks the achievement as achieved in Config (saved with the next SaveConfig)
	// and reports it once.
	public void ReportAchievementCompleted(MyAchievement achievement)
	{
		Config config = Config.GetInstance();
		// A set flag returns here, so each achievement is reported at most once per saved state.
		// The flag is set before the report and stays set even when the report's callback says it
		// failed.
		if(config.m_achievementAchieved[(int)achievement] == 1)
			return;

		config.m_achievementAchieved[(int)achievement] = 1;
		// The enum member name is the achievement ID on the platform, so renaming a member changes
		// the ID that is reported.
		string achievementId = achievement.ToString();
		// Progress 100.0 is full progress, which completes the achievement.
		Social.ReportProgress(achievementId, 100.0, delegate(bool success)
		{
			Debug.Log("MySocial: achievement " + achievementId + (success ? " reported" : " not reported"));
		});
	}

	public void ReportLeaderboardScore(MyLeaderboard leaderboard, int score)
	{
		// As with achievements, the ID is the enum member name.
		string leaderboardId = leaderboard.ToString();
		Social.ReportScore(score, leaderboardId, delegate(bool success)
		{
			Debug.Log("MySocial: score " + score + " on " + leaderboardId + (success ? " reported" : " not reported"));
		});
	}

	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	private void SetDesc(MyAchievement achievement, string desc)
	{
		// achieveInfo is an array of structs, so the indexed element itself is written, not a
		// copy.
		achieveInfo[(int)achievement].achieveDesc = desc;
	}

	private void SetEndlessKillDesc(MyAchievement achievement, int kills)
	{
		SetDesc(achievement, "Kill " + kills + " enemies in one endless battle");
	}

	private void SetEndlessSurviveDesc(MyAchievement achievement, int seconds)
	{
		// Integer division truncates. 300 gives "Survive 5 minutes", but 90 would give "Survive 1
		// minutes", so keep the times to whole minutes.
		SetDesc(achievement, "Survive " + (seconds / 60) + " minutes in endless mode");
	}

	private void SetTotalKillDesc(MyAchievement achievement, int kills)
	{
		SetDesc(achievement, "Shoot down " + kills + " enemies in total");
	}

	private void SetTimeKillDesc(MyAchievement achievement, int kills)
	{
		// timeKill_Time is rounded for the text only, so 10.0f gives "in 10 seconds".
		SetDesc(achievement, "Shoot down " + kills + " enemies in " + Mathf.RoundToInt(timeKill_Time) + " seconds");
	}
}
