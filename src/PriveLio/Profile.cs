/*
 * The player's device profile kept in PlayerPrefs: device and advertiser ids, install time and
 * version, session counters, and the last stage played. IsEnableCheat comes from the GAME_CHEAT
 * setting ("1" or "true"), off by default.
 */
using System;
using UnityEngine;

namespace PriveLio
{
	public static class Profile
	{
		public static float UsedMemory { get { return NativeInterface.GetUsedMemoryByMegabytes(); } }
		public static float FPS { get { return Time.deltaTime > 0 ? 1f / Time.deltaTime : 0f; } }

		public static bool IsEnableCheat
		{
			get
			{
				string cheat = Environment.GetEnvironmentVariable("GAME_CHEAT");
				return cheat == "1" || string.Equals(cheat, "true", StringComparison.OrdinalIgnoreCase);
			}
		}

		// Records the first launch once.
		public static void Init()
		{
			if (!PlayerPrefs.HasKey("BM_InstallTime"))
			{
				PlayerPrefs.SetString("BM_InstallTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				PlayerPrefs.SetString("BM_InstallVersion", NativeInterface.GetBundleVersion());
				PlayerPrefs.Save();
			}
		}

		public static string UUID { get { return Id("BM_UUID"); } }
		public static string ADID { get { return Id("BM_ADID"); } }

		static string Id(string key)
		{
			if (!PlayerPrefs.HasKey(key)) { PlayerPrefs.SetString(key, Guid.NewGuid().ToString()); PlayerPrefs.Save(); }
			return PlayerPrefs.GetString(key);
		}

		public static string InstallTimeStr { get { Init(); return PlayerPrefs.GetString("BM_InstallTime"); } }
		public static DateTime InstallTime { get { return DateTime.Parse(InstallTimeStr); } }
		public static int DaysAfterInstall { get { return (DateTime.Now - InstallTime).Days; } }
		public static string InstallVersion { get { Init(); return PlayerPrefs.GetString("BM_InstallVersion"); } }

		public static float AccumSessionTime
		{
			get { return PlayerPrefs.GetFloat("BM_AccumSessionTime") + Time.realtimeSinceStartup - _sessionStart; }
			set { PlayerPrefs.SetFloat("BM_AccumSessionTime", value); _sessionStart = Time.realtimeSinceStartup; }
		}
		static float _sessionStart;

		// Play time of this run, which started today.
		public static float DailySessionTime { get { return Time.realtimeSinceStartup; } }

		public static int AccumSessionCount
		{
			get { return PlayerPrefs.GetInt("BM_AccumSessionCount"); }
			set { PlayerPrefs.SetInt("BM_AccumSessionCount", value); }
		}

		public static int DailySessionCount
		{
			get { return PlayerPrefs.GetString("BM_SessionDay") == DateTime.Today.ToString("yyyy-MM-dd") ? PlayerPrefs.GetInt("BM_DailySessionCount") : 0; }
			set { PlayerPrefs.SetString("BM_SessionDay", DateTime.Today.ToString("yyyy-MM-dd")); PlayerPrefs.SetInt("BM_DailySessionCount", value); }
		}

		public static string LastStageName
		{
			get { return PlayerPrefs.GetString("BM_LastStageName"); }
			set { PlayerPrefs.SetString("BM_LastStageName", value); }
		}
	}
}
