/*
 * Platform front door: sets up the platform object (PlatformContext with the UncleBillContext
 * catalogue from Resources "UncleBillContext"), keeps the consent answers in PlayerPrefs, and holds
 * the small helpers (safe callbacks, the system alert). There is no device here: the alert is
 * logged and answered with its ok button, and Firebase counts as checked and usable through its
 * stand-ins. It also makes the scene object "AdManager".
 */
using System;
using UnityEngine;

namespace PriveLio
{
	public static class Platform
	{
		class Catalogue
		{
			public InventoryItem[] inventoryItems;
			public ShopItem[] shopItems;
		}

		static readonly string[] EU = { "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "GB", "IS", "LI", "NO" };

		public static bool FinishedCheckFirebase = false;
		public static bool CheckAndFixedFirebase = false;

		public static PlatformContext Info { get { return Context.BMPlatform; } }

		public static void Init()
		{
			if (Context.BMPlatform == null)
			{
				var go = new GameObject("Platform");
				go.SetActive(false);
				go.AddComponent<PlatformContext>();
				var bill = go.AddComponent<UncleBillContext>();
				var catalogue = JsonFx.Json.JsonReader.Deserialize<Catalogue>(UnityEngine.Resources.Load<TextAsset>("UncleBillContext").text);
				bill.inventoryItems = catalogue.inventoryItems;
				bill.shopItems = catalogue.shopItems;
				UnityEngine.Object.DontDestroyOnLoad(go);
				go.SetActive(true);
				var ads = new GameObject("AdManager");
				ads.AddComponent<AdManager>();
				UnityEngine.Object.DontDestroyOnLoad(ads);
			}
			Profile.Init();
			FinishedCheckFirebase = true;
			CheckAndFixedFirebase = true;
		}

		public static bool IsEU()
		{
			string locale = NativeInterface.GetCurrentLocaleID();
			return Array.IndexOf(EU, locale.Substring(locale.IndexOf('_') + 1).ToUpper()) >= 0;
		}

		// ConsentKR records its agreement under the same key.
		public static bool IsTOSAgreed
		{
			get { return PlayerPrefs.GetInt("BM_TermsAgree", 0) == 1; }
			set { PlayerPrefs.SetInt("BM_TermsAgree", value ? 1 : 0); PlayerPrefs.Save(); }
		}

		public static bool IsTargetingAdsAgreed
		{
			get { return PlayerPrefs.GetInt("BM_TargetingAdsAgree", 0) == 1; }
			set { PlayerPrefs.SetInt("BM_TargetingAdsAgree", value ? 1 : 0); PlayerPrefs.Save(); }
		}

		public static void SafeCallback<T>(Action<T> callback, T value)
		{
			if (callback != null) callback(value);
		}

		public static void SystemAlert(string title, string msg, string ok, string cancel, Action<bool> callback)
		{
			Debug.Log("Platform.SystemAlert [" + title + "] " + msg + " -> " + ok);
			SafeCallback(callback, true);
		}

		public static void SetRecoverPoint(string point)
		{
			Debug.Log("Platform.SetRecoverPoint : " + point);
		}

		public static void OnFIRTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
		{
			Debug.Log("Platform.OnFIRTokenReceived : " + token.Token);
		}
	}
}
