// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms). The default
// platform is a local one with no online service: its user is not signed in until Authenticate is
// called (which then succeeds locally); reported achievement progress and scores are kept in memory
// and logged, and the callbacks answer true. The achievement and leaderboard UIs are logged, not shown.
// Another platform (e.g. a Google Play Games stand-in) can be set through Social.Active.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	/// <summary>The platform used when no other is active.</summary>
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return authenticated ? "Local User" : string.Empty; } }
			public string id { get { return authenticated ? "1000" : "0"; } }
			public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) callback(true); }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		readonly User user = new User();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement a;
			if (!achievements.TryGetValue(achievementID, out a)) achievements[achievementID] = a = new Achievement { id = achievementID };
			a.percentCompleted = Math.Max(a.percentCompleted, progress);
			Debug.Log("Social: ReportProgress " + achievementID + " " + progress);
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			List<long> list;
			if (!scores.TryGetValue(board, out list)) scores[board] = list = new List<long>();
			list.Add(score);
			Debug.Log("Social: ReportScore " + board + " " + score);
			if (callback != null) callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null) callback(new List<IAchievement>(achievements.Values).ToArray());
		}

		public void ShowAchievementsUI() { Debug.Log("Social: ShowAchievementsUI"); }

		public void ShowLeaderboardUI() { Debug.Log("Social: ShowLeaderboardUI"); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get { return active ?? (active = new Local()); }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
