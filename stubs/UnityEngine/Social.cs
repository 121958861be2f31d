// Stand-in for Unity's Social API (UnityEngine.Social: Game Center / Google Play Games).
// Nobody is signed in: every report answers false, and each call is logged.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();

		public class LocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Debug.Log("Social: Authenticate (not signed in)");
				if (callback != null) callback(false);
			}
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: ReportProgress " + achievementID + " " + progress + " (not signed in)");
			if (callback != null) callback(false);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: ReportScore " + score + " to " + board + " (not signed in)");
			if (callback != null) callback(false);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: ShowAchievementsUI (not signed in)");
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: ShowLeaderboardUI (not signed in)");
		}
	}
}
