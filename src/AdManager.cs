/*
 * The ads: the banner (Run/Stop), interstitials in the zones of the ad config, and rewarded
 * videos. One class under every name the code uses: AdManager and PriveLio.Context.AdManager. The scene object "AdManager" (_Instance)
 * receives the channel billing's purchase results and pays the video-paid coin pack. Paying
 * players (UncleBill.IsRich) and "adfree" owners get no interstitials.
 */
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Promotion;

public class AdManager : MonoBehaviour
{
	public static AdManager _Instance;

	static Banner _banner;
	static Interstitial _interstitial = Interstitial.Create("house", "interstitial", new string[] { "none" });
	static Video _video = Video.Create("house", "video", new string[] { "rvzone" });
	static bool _skipOnce;

	public static bool Running { get; private set; }
	public static Banner BannerInst { get { return _banner; } }
	public static Configuration Config { get { return Configuration.GetConfig(); } }

	void Awake()
	{
		_Instance = this;
	}

	public static void Run(PriveLio.Definitions.AD_ORDER_ID order)
	{
		Running = true;
		if (_banner == null)
		{
			_banner = Banner.Create("house", order.ToString(), true);
			_banner.Initialize();
		}
		_banner.Load(loaded => { if (loaded && Running) _banner.Show(); });
	}

	public static void Stop()
	{
		Running = false;
		HideBanner();
	}

	public static void ShowBanner() { if (_banner != null) _banner.Show(); }
	public static void HideBanner() { if (_banner != null) _banner.Hide(); }

	// A smart banner: 320x50 scaled to the screen width.
	public static int GetBannerHeightInPixel()
	{
		return Screen.width * 50 / 320;
	}

	public static bool IsPossibleToShowInterstitial(string name, bool isIn)
	{
		if (PriveLio.Store.UncleBill.IsRich || Wallet.GetItemCount("adfree") > 0) return false;
		return Config != null && Config.GetZoneByCondition(name, isIn) != null;
	}

	// After leaving the game for a promoted app, the next interstitial is skipped.
	public static void SkipInterstitialOnce()
	{
		_skipOnce = true;
	}

	public static void ShowInterstitial(string zone, bool checkZone = false, Action<bool> onClose = null)
	{
		if (_skipOnce || (checkZone && !IsPossibleToShowInterstitial(zone, true)))
		{
			_skipOnce = false;
			Platform.SafeCallback(onClose, false);
			return;
		}
		_interstitial.Show(zone, null, clicked => Platform.SafeCallback(onClose, true));
	}

	public static bool IsPossibleToShowVideo()
	{
		return true;
	}

	// A video watched to its reward counts toward the daily allowance (RewardVideoAd).
	public static void ShowVideo(string zone, Action<bool> callback = null)
	{
		_video.Show(zone, watched =>
		{
			if (watched) RewardVideoAd.SetRewardCount();
			Platform.SafeCallback(callback, watched);
		});
	}

	public void ShowRewardVideo(Action onRewarded)
	{
		ShowVideo("store", watched => { if (watched && onRewarded != null) onRewarded(); });
	}

	// The one pack paid by watching a video.
	public void OnPurchaseProtuctsByID()
	{
		Wallet.Gain(Context.UncleBill.GetShopItemByID("bunnycoin190"), "video");
		Wallet.Save();
	}

	// The channel billing reports here; its stand-in never pays, so nothing is credited.
	void OnPurchaseProtucts(string result)
	{
		Debug.Log("AdManager.OnPurchaseProtucts : " + result);
	}
}

