/*
 * Schedules local reminder notifications around a seven-day daily reward whose start is stored as
 * a date string under REWARD_START in PlayerPrefs. RegisterAlarm clears every alarm, then either
 * adds one next-day countdown alarm while the seven days run or a set of generic reminders once
 * they have passed; IsExpiredSevenDaysDailyReward makes the two exclusive. Every alarm needs the
 * notice option and fires at DAILY_ALARM_HOUR local time.
 */
using UnityEngine;
using System;
using System.Globalization;

using Data;
using Data.Options;

public static class BunnyPopAlarm
{
	public static int GetValidDailyDate()
	{
		string REWARD_START = PlayerPrefs.GetString("REWARD_START", "NONE");
		string REWARD_TIME = PlayerPrefs.GetString("REWARD_TIME", "NONE");
		if (REWARD_START.Equals("NONE")) {
			return 0;
		}
		if (REWARD_TIME.Equals("NONE")) {
			return 0;
		}
		// Returns the days since REWARD_START (0 to 6) only while fewer than seven have passed and
		// REWARD_TIME is at least one full day old, otherwise -1; a missing key gives 0. Example:
		// start 3.5 days ago and REWARD_TIME 1.2 days ago give 3, but 0.5 days ago gives -1.
		TimeSpan balance = DateTime.Now - ParseRewardTime(REWARD_START);
		if (balance.Days < 7) {
			TimeSpan balance_today = DateTime.Now - ParseRewardTime(REWARD_TIME);
			if (balance_today.Days > 0) {
				return balance.Days;
			} else {
				return -1;
			}
		} else {
			return -1;
		}
	}

	#region Daily Alarm
	const int DAILY_ALARM_HOUR = 18;	// pm 6시 예약

	public static void RegisterAlarm ()
	{
		AllUnRegister ();

		RegisterSevenDaysDailyAlarm ();
		RegisterRewardDailyAlarm ();
	}

	#region SEVEN DAYS DAILY REWARD
	public static void RegisterSevenDaysDailyAlarm ()
	{
		if (!DataContainer<Root>.Data.options.record.notice) {
			return;
		}

		if (IsExpiredSevenDaysDailyReward ()) {
			return;
		}

		string REWARD_START = PlayerPrefs.GetString("REWARD_START", "NONE");
		if (REWARD_START == "NONE") {
			return;
		}

		TimeSpan balance = DateTime.Now - ParseRewardTime(REWARD_START);
		// The expiry check above rejects more than 6 full days, so this day number runs from 1 to
		// 7: tomorrow's day counted from 0, when the alarm fires; example: started 4.2 days ago
		// gives day 5 and "Only 2 days left!". On day 7 the reward has ended by then, so no alarm.
		int currentRewardDay = balance.Days + 1;

		if (currentRewardDay < 7) {
			string title = "Bunny Pop!";
			string text = string.Empty;

			if (currentRewardDay == 0) {
				text = string.Format ("Get daily reward and pop more bubbles! It has just started!");
			} else if (7 - currentRewardDay == 1) {
				text = string.Format ("Get daily reward and save more bunnies! It ends today!");
			} else {
				text = string.Format ("Get daily reward and save more bunnies! Only {0} days left!", 7 - currentRewardDay);
			}

			// Fires tomorrow at the alarm hour under the same SevenDaily id on every registration.
			PriveLio.Alarm.Register("SevenDaily", title, text, GetFireTickAfterDays(1));
		}
	}
	#endregion

	#region Daily Reward
	public static void RegisterRewardDailyAlarm()
	{
		if (!DataContainer<Root>.Data.options.record.notice) {
			return;
		}

		if (!IsExpiredSevenDaysDailyReward ()) {
			return;
		}

		string title = "Bunny Pop!";
		string[] msgs = {
			"Come on! It's BUNNY POP TIME!",
			"Gift only for you! Get it now and play Bunny Pop!",
			"Daily reward is waiting for you. Let's pop the bubbles!",
			"Baby bunnies need your help!",
			"Anytime is good to pop the bubbles!",
		};

		// Registers Daily1 to Daily5 for each of the next five days, each with an independently
		// random message, so repeats are possible; Daily14 below adds one more two weeks out.
		for (int i = 1; i <= 5; ++i) {
			int randomMsgIndex = UnityEngine.Random.Range (0, msgs.Length);
			string text = msgs[randomMsgIndex];

			PriveLio.Alarm.Register("Daily" + i, title, text, GetFireTickAfterDays(i));
		}

		PriveLio.Alarm.Register("Daily" + 14, title, "Bunny says, \"Let's hit the road again with me save for baby bunnies!\"", GetFireTickAfterDays(14));
	}

	// Reward times are written in the fixed sortable format; one stored before in the device's own
	// format is still read. DateTime.Parse throws FormatException on a string that is neither.
	public static DateTime ParseRewardTime(string value)
	{
		return DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time) ? time : DateTime.Parse(value);
	}

	public static bool IsExpiredSevenDaysDailyReward()
	{
		bool expired = false;

		string REWARD_START = PlayerPrefs.GetString("REWARD_START", "NONE");
		if (REWARD_START == "NONE") {
			return false;
		}

		TimeSpan balance = DateTime.Now - ParseRewardTime(REWARD_START);

		// Expired means at least seven full days since the start; a missing start counts as not
		// expired, which also makes RegisterRewardDailyAlarm skip, so no alarm is set at all.
		if (balance.Days > 6) {
			expired = true;
		} else {
			expired = false;
		}

		return expired;
	}

	public static bool IsDailyRewardChance()
	{
		DateTime date;
		// A missing or unparsable dailyRewardDate counts as an open chance; otherwise the chance
		// opens once the stored time has passed.
		if (!DateTime.TryParse (PlayerPrefs.GetString ("dailyRewardDate"), out date))
			return true;

		return date < DateTime.Now;
	}

	static DateTime GetFireTickAfterDays(int days)
	{
		DateTime date = DateTime.Now;
		date = date.AddDays (days);
		// Keeps the date from AddDays and replaces the time of day, e.g. called at 23:30 with days
		// 1 gives 18:00 the next day.
		return new DateTime (date.Year, date.Month, date.Day, DAILY_ALARM_HOUR, 0, 0);
	}
	#endregion

	#endregion

	public static void AllUnRegister ()
	{
		PriveLio.Alarm.AllUnregister ();
	}
}
