/*
 * Limits rewarded videos to DAILY_REWARD_COUNT per day, using a PlayerPrefs date key and count
 * key, and separately keeps a one-time flag for the reward-ad alert popup. Init and
 * IsAvailableReward reset the count when the stored day is in the past. IsPossibleToShowVideo
 * combines that limit with the ad manager's own readiness. ShowVideo does not count a view, so
 * callers record it with SetRewardCount. The coin-roulette flag is kept only in memory and reset
 * by Init.
 */
using UnityEngine;

using PriveLio;

public static class RewardVideoAd 
{
	private static int DAILY_REWARD_COUNT = 5;
	private static int DAY = 1;
	private static bool isPossibleToCoinRoulette = false;

	private static string rewardDateKey = "REWARD_DATE";
	private static string rewardCountKey = "REWARD_COUNT";
	
	public static void Init()
	{
		isPossibleToCoinRoulette = false;
		SetRewardDate();
	}
		
	public static bool IsPossibleToCoinRoulette()
	{
		return isPossibleToCoinRoulette;
	}

	public static bool IsPossibleToShowVideo()
	{
		return ( IsAvailableReward() && Context.AdManager.IsPossibleToShowVideo() );
	}

	public static void SetPossibleToCoinRoulette( bool isPossible )
	{
		isPossibleToCoinRoulette = isPossible;
	}
	
	public static void ShowVideo( System.Action<bool> callback )
	{
		Context.AdManager.ShowVideo ("rvzone", (bool result) => {	callback(result); } );
	}
	
	/// <summary>
	/// Each call adds one watched video for the current day.
	/// </summary>
	public static void SetRewardCount()
	{
		int count = PlayerPrefs.GetInt( rewardCountKey, 0 );
		count += 1;
		PlayerPrefs.SetInt( rewardCountKey, count );
		PlayerPrefs.Save();
	}
	
	private static bool IsAvailableReward()
	{
		bool isOk = false;
		string tempDate = PlayerPrefs.GetString( rewardDateKey, "NONE" );
		
		if( tempDate == "NONE" )
		{
			isOk = true;
		}
		else
		{		
			// Both sides are midnights, so Days counts whole calendar days: Days 0 means the same
			// day, and then 4 stored views allow one more while 5 block it.
			System.TimeSpan diffDays = System.DateTime.Parse( System.DateTime.Now.ToString( "yyyy/MM/dd 00:00:00" ) ) - System.DateTime.Parse( tempDate );
	
			if( diffDays.Days < DAY )
			{
				int count = PlayerPrefs.GetInt(rewardCountKey, 0);
	
				if ( count < DAILY_REWARD_COUNT )
				{
					isOk = true;
				}
			}
			else
			{
				SetRewardDate();
				isOk = true;
			}
		}
		
		return isOk;
	}
	
	private static void SetRewardDate()
	{
		string tempDate = PlayerPrefs.GetString( rewardDateKey, "NONE" );
		
		if( tempDate == "NONE" )
		{
			PlayerPrefs.SetInt( rewardCountKey, 0 );
			// The time is fixed at midnight so that differences in days come out whole.
			PlayerPrefs.SetString( rewardDateKey, System.DateTime.Now.ToString( "yyyy/MM/dd 00:00:00" ) );
			PlayerPrefs.Save();
		}
		else
		{
			System.DateTime today = System.DateTime.Now;
			System.TimeSpan diffDays = System.DateTime.Parse( today.ToString( "yyyy/MM/dd 00:00:00" ) ) - System.DateTime.Parse( tempDate );
	
			// A stored date later than today (Days below 0) is left alone, so the existing count
			// still applies.
			if( diffDays.Days > 0 )
			{
				PlayerPrefs.SetInt( rewardCountKey, 0 );
				PlayerPrefs.SetString( rewardDateKey, System.DateTime.Now.ToString( "yyyy/MM/dd 00:00:00" ) );
				PlayerPrefs.Save();
			}
		}
	}
	
	public static bool IsShowRewardAdAlaertPopup()
	{
		bool isOk = false;
		// 0 means the popup has not yet been shown; SetShowRewardAdAlertPopup stores 1, and from
		// then on this returns false.
		int count = PlayerPrefs.GetInt( "REWARD_VIDEOAD_POPUP", 0 );
		
		if( count == 0 )
		{
			isOk = true;
		}
		
		return isOk;
	}
	
	public static void SetShowRewardAdAlertPopup()
	{
		PlayerPrefs.SetInt( "REWARD_VIDEOAD_POPUP", 1 );
		PlayerPrefs.Save();
	}
}
