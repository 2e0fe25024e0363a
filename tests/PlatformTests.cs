using System;
using System.Collections.Generic;
using System.IO;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	readonly string persistent = Directory.CreateTempSubdirectory().FullName;

	public PlatformTests() { Wallet.current = null; } // the last test's wallet stays in the last test's folder

	// A fresh engine on the same persistent folder, then the platform object as Director starts it.
	void Boot()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(TestGame.Repo, "Assets"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", persistent);
		EngineHost.Reset();
		Context.BMPlatform = null;
		Platform.Init();
	}

	[Fact]
	public void WalletGainUseRefundSurviveReload()
	{
		Boot();
		var changes = new List<int>();
		Action<InventoryItem, int> onChange = (item, count) => changes.Add(count);
		Wallet.itemChangedCallback += onChange;
		try
		{
			ShopItem pack = Context.UncleBill.GetShopItemByID("specialpack");
			Wallet.Gain("bunnycoin", 100, "test");
			Assert.True(Wallet.Use("bunnycoin", 30, "test"));
			Wallet.Gain(pack, "test");
			Assert.Equal(370, Wallet.GetItemCount("bunnycoin"));
			Wallet.Refund(pack);
			Assert.Equal(new[] { 100, -30, 300 }, changes.GetRange(0, 3).ToArray());
		}
		finally { Wallet.itemChangedCallback -= onChange; }
		Wallet.current = null;  // saves it
		Boot();
		Assert.Equal(70, Wallet.GetItemCount("bunnycoin"));
		Assert.Equal(0, Wallet.GetItemCount("rainbow"));
	}

	[Fact]
	public void UnpaidPurchaseLeavesWalletAndAdsAsTheyWere()
	{
		Boot();
		bool? paid = null;
		StoreService.ProcessBuyItem(Context.UncleBill.GetShopItemByID("adfree"), ok => paid = ok);
		EngineHost.RunFrames(3);
		Assert.False(paid);
		Assert.Equal(0, Wallet.GetItemCount("adfree"));
		Assert.False(UncleBill.IsRich);
	}

	[Fact]
	public void InterstitialZonesFollowTheConfigAndAdfree()
	{
		Boot();
		Assert.True(AdManager.IsPossibleToShowInterstitial("PlayScene", false));
		Assert.False(AdManager.IsPossibleToShowInterstitial("PlayScene", true));
		Wallet.Gain("adfree", 1, "test");
		Assert.False(AdManager.IsPossibleToShowInterstitial("PlayScene", false));
	}
}
