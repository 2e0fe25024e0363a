/*
 * Tracks a run of daily login rewards in PlayerPrefs. One integer key per day number from 1 to
 * limit marks that day as claimed, and one string key holds the time of the last claim.
 * IsRewardDay compares that time with now, either as a rolling 24 hours or as a calendar date. The
 * two private helpers pick which day number to grant next, restarting from day 1 when repeating is
 * enabled.
 */
using System;
using UnityEngine;

namespace PriveLio {
	public static partial class DailyReward {
		public enum TIME_TYPE
		{
			HOUR_24,
			DAY_1
		}
		
		static public bool isRepeatDailyReward = false;
		static public bool isProgressive = false;
		static public DailyReward.TIME_TYPE timeType;
		static public int limit = 7;

		
		static public bool IsRewardDay()
		{
			DateTime rewardDateTime = new DateTime();
			string rewardDateTimeString = PlayerPrefs.GetString("PriveLioDailyRewardDateTime");
			// A missing or unparsable stored time means nothing has been claimed yet, so a reward
			// is due.
			if(DateTime.TryParse(rewardDateTimeString, out rewardDateTime)==false)
			{
				return true;
			}
			
			DateTime rewardCheckDateTime = rewardDateTime.AddDays(1);
			if(DailyReward.timeType == DailyReward.TIME_TYPE.HOUR_24)
			{
				if(rewardCheckDateTime < System.DateTime.Now)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// DAY_1 compares only the date part, so a claim at 23:59 makes a reward due again
				// at 00:00.
				string yyyyMMdd = rewardDateTime.ToString("yyyy-MM-dd");
				string yyyyMMddnow = System.DateTime.Now.ToString("yyyy-MM-dd");
				if(yyyyMMdd.Equals(yyyyMMddnow))
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}
		
		static public void ResetRewardDays()
		{
			for(int i=1; i<=limit; i++)
			{
				string i_string = i.ToString();
				string keyPriveLioDailyReward = "PriveLioDailyReward"+i_string;
				PlayerPrefs.SetInt(keyPriveLioDailyReward, 0);
				PlayerPrefs.Save();
			}

		}
		
		static public bool HasRecivedReward(int rewardDay)
		{
			string rewardDay_string = rewardDay.ToString();
			string keyPriveLioDailyReward = "PriveLioDailyReward"+rewardDay_string;
			
			if(PlayerPrefs.GetInt(keyPriveLioDailyReward, 0) > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		static public void MarkTodayReward()
		{
			// Stores the claim flag for the current reward day together with the claim time, which
			// IsRewardDay and the non-progressive day count read back.
			int rewardDay = GetRewardDay();
			string rewardDay_string = rewardDay.ToString();
			string keyPriveLioDailyReward = "PriveLioDailyReward"+rewardDay_string;
			
			PlayerPrefs.SetInt(keyPriveLioDailyReward, 1);
			DateTime dt = System.DateTime.Now;
			PlayerPrefs.SetString("PriveLioDailyRewardDateTime", dt.ToString("yyyy/MM/dd HH:mm:ss"));
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Progressive mode grants the lowest unclaimed day, so a missed login never skips days.
		/// When all days are claimed it returns -1, unless repeating clears the flags and restarts
		/// at day 1.
		/// </summary>
		static private int GetProgressiveTypeRewardDay()
		{
			int rewardDay = -1;
			for(int i=1; i<=limit; i++)
			{
				string rewardDay_string = i.ToString();
				string keyPriveLioDailyReward = "PriveLioDailyReward"+rewardDay_string;
				int beenRewarded = PlayerPrefs.GetInt(keyPriveLioDailyReward, 0);
				if(beenRewarded == 0)
				{
					rewardDay = i;
					break;
				}
			}
			
			if(rewardDay == -1 && isRepeatDailyReward == true)
			{
				rewardDay = 1;
				ResetRewardDays();
			}
			
			return rewardDay;
		}
		
		static private int GetNotProgressiveTypeRewardDay()
		{
			int rewardDay = -1;
			DateTime rewardDateTime = new DateTime();
			
			DateTime nowDateTime = System.DateTime.Now;
			
			string rewardDateTimeString = PlayerPrefs.GetString("PriveLioDailyRewardDateTime");
			if(DateTime.TryParse(rewardDateTimeString, out rewardDateTime)==false)
			{
				rewardDay = 1;
			}
			else
			{
				for(int i=1; i<=limit; i++)
				{
					string rewardDay_string = i.ToString();
					string keyPriveLioDailyReward = "PriveLioDailyReward"+rewardDay_string;
					int beenRewarded = PlayerPrefs.GetInt(keyPriveLioDailyReward, 0);
					if(beenRewarded > 0)
					{
						rewardDay = i;
					}
				}
				// ts.Days counts whole elapsed days, by calendar date in DAY_1 mode. With day 3
				// claimed 2 days and 5 hours ago, the result is day 5, and the days missed in between
				// stay unclaimed; in DAY_1 mode a claim at 20:00 and one the next morning are a day apart.
				TimeSpan ts = timeType == TIME_TYPE.DAY_1 ? nowDateTime.Date - rewardDateTime.Date : nowDateTime - rewardDateTime;
				
				rewardDay = rewardDay + ts.Days;
				
				// Passing limit either restarts the run at day 1 with all flags cleared or returns
				// -1, meaning no reward.
				if(rewardDay > limit)
				{
					if(isRepeatDailyReward == true)
					{
						rewardDay = 1;
						ResetRewardDays();
					}
					else
					{
						rewardDay = -1;
					}
				}
			}	
			return rewardDay;
		}
	
    } // end DailyReward
}
