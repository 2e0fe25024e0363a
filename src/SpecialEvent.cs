/*
 * Runs a daily event quest with two reward tiers, keeping progress in PlayerPrefs. InitEventData
 * resets the count and both received flags on each new day. GetReward checks IsRewardExists, picks
 * a reward seeded by the day of the month, grants it through Wallet.Gain and marks that tier
 * received. IsTomorrowActive checks whether tomorrow falls inside the begin–end window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;
using SeltaVex;

/// <summary>
/// missionRewards and rewardCounts are parallel: the reward at index i is granted rewardCounts[i]
/// times.
/// </summary>
public class SpecialRewardTable {
	public int needCount = 30;
	public string[] missionRewards = {"fire", "firecracker", "rainbow", "bunnycoin", "bunnycoin" }; 
	public int[] rewardCounts = {1, 1, 1, 10, 15 };
}

public class SpecialReward {
	public int needCount = 30;
	public string missionReward = "bunnycoin"; 
	public int rewardCount = 15;
}

public static class SpecialEvent {

	/// <summary>
	/// Tier 0 is tracked by the IsGetEventReward1 flag and every other index by IsGetEventReward2,
	/// so only two tiers have their own flags.
	/// </summary>
	public static List<SpecialRewardTable> specialRewardTable = new List<SpecialRewardTable>()
	{
		new SpecialRewardTable() { needCount = 30, missionRewards = new string[] {"fire", "firecracker", "rainbow", "bunnycoin", "bunnycoin" }, rewardCounts = new int[] {	1, 1, 1, 10, 15 }},
		new SpecialRewardTable() { needCount =100, missionRewards = new string[] {"rainbow", "superguide", "lightning" },	rewardCounts = new int[] { 1, 1, 2 }}
	};
	
	private static DateTime begin = new DateTime(2017, 12, 11, 0, 0, 0);
	private static DateTime end = new DateTime(2018, 1, 12, 23, 59, 59);
	
	public static bool IsActive() 
	{
		return false;
	}

	public static void InitEventData()
	{
		string eventDaily = PlayerPrefs.GetString("EventDaily", "NONE");
		
		if( eventDaily.Equals("NONE") )
		{
			PlayerPrefs.SetString( "EventDaily", System.DateTime.Now.ToString("yyyy-MM-dd") );
			PlayerPrefs.SetInt("EventCompleteCount", 0);
			PlayerPrefs.SetInt("IsGetEventReward1", 0);
			PlayerPrefs.SetInt("IsGetEventReward2", 0);
			PlayerPrefs.Save();
		}
		else
		{
			System.DateTime today = System.DateTime.Now;
			System.TimeSpan diffDays = System.DateTime.Parse( today.ToString( "yyyy-MM-dd" ) ) - System.DateTime.Parse( eventDaily );
			
			if( diffDays.Days > 0 )
			{
				PlayerPrefs.SetString( "EventDaily", System.DateTime.Now.ToString("yyyy-MM-dd") );
				PlayerPrefs.SetInt("EventCompleteCount", 0);
				PlayerPrefs.SetInt("IsGetEventReward1", 0);
				PlayerPrefs.SetInt("IsGetEventReward2", 0);
				PlayerPrefs.Save();
			} else if( diffDays.Days < 0 )
			{
				PlayerPrefs.SetInt("EventCompleteCount", 100);
				PlayerPrefs.SetInt("IsGetEventReward1", 1);
				PlayerPrefs.SetInt("IsGetEventReward2", 1);
				PlayerPrefs.Save();				
			}
		}
	}
	
	public static bool IsActiveSpecial() {
		if(IsActive()) return true;

		return false;
	}

	public static bool IsAvailableSpecial()
	{
		return false;
	}
	
	public static bool IsVaildSpecialPopup( bool isWrite = true )
	{
		return false;
	}
	
	public static SpecialReward GetRandomReward( int questIndex )
	{
		Debugger.Assert( questIndex >= 0 && questIndex < specialRewardTable.Count, "Index OutOfRange" );
		
		System.DateTime today = System.DateTime.Now;
		
		
		// Seeding with the day of the month gives the same index on every call that day, so a
		// reward previewed earlier matches the one GetReward grants.
		BMTool.Seed = today.Day; 
		int randIndex = BMTool.Rand(0, specialRewardTable[questIndex].missionRewards.Length );
			
		SpecialReward specialReward = new SpecialReward();
		
		specialReward.needCount = specialRewardTable[questIndex].needCount;
		specialReward.missionReward = specialRewardTable[questIndex].missionRewards[randIndex];
		specialReward.rewardCount = specialRewardTable[questIndex].rewardCounts[randIndex];
		
		return specialReward;		
	}

	public static bool IsRewardReceived( int questIndex )
	{
		Debugger.Assert( questIndex >= 0 && questIndex < specialRewardTable.Count, "Index OutOfRange" );
		
		int isReceived = ( questIndex == 0 ) ? PlayerPrefs.GetInt("IsGetEventReward1", 0) : PlayerPrefs.GetInt("IsGetEventReward2", 0);
		
		return ( isReceived == 1 );
	}
	
	public static bool IsRewardExists( int questIndex )
	{
		Debugger.Assert( questIndex >= 0 && questIndex < specialRewardTable.Count, "Index OutOfRange" );
		
		int isReceived = ( questIndex == 0 ) ? PlayerPrefs.GetInt("IsGetEventReward1", 0) : PlayerPrefs.GetInt("IsGetEventReward2", 0);
		int completeCount = PlayerPrefs.GetInt("EventCompleteCount", 0);
		int needCount = specialRewardTable[questIndex].needCount;
		
		// Tiers unlock on their own: a count of 30 qualifies tier 0 (needs 30) but not tier 1
		// (needs 100).
		if( isReceived == 0 && completeCount >= needCount )
		{
			return true;
		}
		
		return false;
	
	}
	
	/// <summary>
	/// Returns null and grants nothing when the tier is not yet reached or was already claimed;
	/// otherwise it grants the reward and sets that tier's flag, so a second call returns null.
	/// </summary>
	public static SpecialReward GetReward( int questIndex )
	{
		Debugger.Assert( questIndex >= 0 && questIndex < specialRewardTable.Count, "Index OutOfRange" );
		
		bool isAvailable = IsRewardExists( questIndex );
		
		if( isAvailable )
		{
			SpecialReward reward = GetRandomReward( questIndex );
			Wallet.Gain( reward.missionReward, reward.rewardCount, "quest" );
			
			if( questIndex == 0 )
			{
				PlayerPrefs.SetInt("IsGetEventReward1", 1 );
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.SetInt("IsGetEventReward2", 1 );
				PlayerPrefs.Save();
			}
			
			return reward;
		}
		
		return null;
	}
	
	public static string GetItemSpriteName( string reward )
	{
		string spriteName = string.Empty;
		
		switch( reward )
		{
		case "fire":
			spriteName = "booster_fire-ball"; 
			break;
		case "firecracker":
			spriteName = "booster_fire-cracker";
			break;
		case "rainbow":
			spriteName = "booster_rainbow";
			break;
		case "lightning":
			spriteName = "booster_lightning";
			break;
		case "superguide":
			spriteName = "booster_super-guide";
			break;
		case "bunnycoin":
			spriteName = "event_coin";
			break;			
		default:
			// An unknown reward name triggers the assert and returns an empty sprite name.
			Debugger.Assert( false, "Not Vaild Reward");
			break;
		}
		
		return spriteName;
	}

	public static bool IsQuestComplete()
	{
		int completeCount = PlayerPrefs.GetInt("EventCompleteCount", 0);
		// Completion is judged against the last tier's threshold, currently 100.
		int needCount = specialRewardTable[ specialRewardTable.Count - 1 ].needCount; 
		
		return ( completeCount >= needCount ) ? true : false;
	}
	
	public static bool IsTomorrowActive {
		get {
			// Both window ends are inclusive.
			DateTime tomorrow =	DateTime.Now.AddDays(1);
			return ( tomorrow >= begin && tomorrow <= end );
		}
	}
}
