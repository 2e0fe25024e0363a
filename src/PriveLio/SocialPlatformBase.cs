/*
 * Sign-in to the platform's game service (Google Play Games) and its achievement and leaderboard
 * screens, reached as Context.SocialPlatformBase. Social keys are the platform ids as written.
 */
using System;
using UnityEngine;

namespace PriveLio
{
	public class SocialPlatformBase
	{
		public bool Authenticated { get { return Social.localUser.authenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			GooglePlayGames.PlayGamesPlatform.Activate().Authenticate(success => Platform.SafeCallback(callback, success));
		}

		public void UnAuthenticate()
		{
			Debug.Log("SocialPlatformBase.UnAuthenticate");
		}

		public void ShowAchievementsUI() { Social.ShowAchievementsUI(); }
		public void ShowLeaderboardUI() { Social.ShowLeaderboardUI(); }
		public string GetSocialKey(string key) { return key; }
	}
}
