using System;
using System.Collections.Generic;
using PriveLio;
using UnityEngine;
using Xunit;

public class StoreTests : IDisposable
{
	readonly List<string> logs = new List<string>();

	void OnLog(string msg, string trace, LogType type) => logs.Add(msg);

	// The start's game at MainScene with StorePopup open, its log read.
	void OpenStore()
	{
		TestGame.BootToMain();
		Application.logMessageReceived += OnLog;
		Scene.ShowPopup("StorePopup", null);
		EngineHost.RunFrames(60);
	}

	static void Click(string path) => TestGame.Click("PopupWnd/StorePopup/" + path);

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Environment.SetEnvironmentVariable("GAME_STORE", null);
		PlatformContext.BuildStore = PlatformContext.StoreType.GoogleStore;
	}

	[Fact]
	public void ChannelBillingAnswersACoinPackUnpaidToTheGame()
	{
		OpenStore();
		Click("Form/ScrollAreaYAxis/bestItem/buy");
		Assert.Contains("AdManager.OnPurchaseProtucts : fail:bunnycoin810", logs);
		Assert.Equal(0, Wallet.GetItemCount("bunnycoin"));
	}

	[Fact]
	public void TheVideoPackPaysTheCountTheStoreShows()
	{
		OpenStore();
		var shown = GameObject.Find("PopupWnd/StorePopup/Form/ScrollAreaYAxis/hotItem/Count").GetComponent<TMPro.TextMeshPro>().text;
		Click("Form/ScrollAreaYAxis/hotItem/buy");
		Assert.Equal(shown, Wallet.GetItemCount("bunnycoin").ToString());
		Assert.StartsWith("[\"bunnycoin\"," + shown + ",", PlayerPrefs.GetString("wallet_inventory"));
	}

	[Fact]
	public void AnAmazonBuildBuysThroughAmazonAndIsRefused()
	{
		Environment.SetEnvironmentVariable("GAME_STORE", "AmazonStore");
		OpenStore();
		Click("removeads");
		Assert.Contains("AmazonIapV2.Purchase (stand-in) adfree: FAILED", logs);
		Assert.Equal(0, Wallet.GetItemCount("adfree"));
	}
}
