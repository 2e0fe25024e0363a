using System;
using System.Globalization;
using System.Linq;
using PriveLio;
using UnityEngine;
using Xunit;

public class MapTests
{
	static Data.Root D => DataContainer<Data.Root>.Data;

	/// <summary>Clicks the entry's button that sends method.</summary>
	static void Btn(string entry, string method)
	{
		GameObject.Find(entry).GetComponentsInChildren<tk2dUIItem>(true).First(i => i.SendMessageOnClickMethodName == method).SimulateClick();
		EngineHost.RunFrames(30);
	}

	/// <summary>A returning player (level 1 cleared) with the calendar already paid today, who gives MainScene
	/// the standard-input lines: Play opens the map.</summary>
	static void BootToMap(bool dailyPaid = true, params string[] lines)
	{
		TestGame.BootToMain();
		foreach (var line in lines) { HostInput.Line(line); EngineHost.RunFrames(2); }
		if (dailyPaid)
		{
			PlayerPrefs.SetString("REWARD_START", DateTime.Now.ToString());
			PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.ToString());
		}
		D.packages[0].levels[0].record.isClear = true;
		D.packages[0].levels[1].record.locked = false;
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => TestGame.Active("LevelScene"), "LevelScene not entered");
		EngineHost.RunFrames(120);
	}

	static void ClickLevel(int levelNumber)
	{
		UnityEngine.Object.FindObjectsOfType<LevelHandler>().First(l => l.level.levelNumber == levelNumber).GetComponent<tk2dUIItem>().SimulateClick();
		EngineHost.RunFrames(60);
	}

	[Fact]
	public void PlayTakesANewPlayerToLevelOne()
	{
		TestGame.BootToMain();
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => TestGame.Active("PlayScene"), "PlayScene not entered");
		Assert.Same(D.packages[0].levels[0], D.currentLevel);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheAKeyClearsTheFirstTwoPackagesButTheirLastLevelOnTheMapAndInTheSave()
	{
		BootToMap(true, "A");
		var shown = UnityEngine.Object.FindObjectsOfType<LevelHandler>().Where(l => l.package == D.packages[0] || l.package == D.packages[1]).ToArray();
		Assert.NotEmpty(shown);
		Assert.All(shown, l => Assert.Equal(l.level != D.packages[1].levels.Last(), l.star[0].activeSelf));
		DataContainer<Data.Root>.Reload();
		Assert.Equal(D.packages[0].levels.Length + D.packages[1].levels.Length - 1, D.packages.Take(2).SelectMany(p => p.levels).Count(l => l.record.isClear && l.record.starCount == 1));
	}

	[Fact]
	public void APickedLevelOpensReadyAndPlayEntersIt()
	{
		BootToMap();
		ClickLevel(1);
		Assert.Equal("ReadyPopup", Scene.CurrentPopup()?.name);
		Btn("ReadyPopup", "OnClickPlay");
		TestGame.Until(() => TestGame.Active("PlayScene"), "PlayScene not entered");
		Assert.Same(D.packages[0].levels[1], D.currentLevel);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlayTappedTwiceWithAnExtraMoveChargesItOnce()
	{
		BootToMap();
		D.packages[0].levels[1].levelNumber = 430; // level 431 and on sell extra moves
		Wallet.Gain("bunnycoin", 10);
		ClickLevel(430);
		Btn("ReadyPopup", "OnClickMoveUp");
		Btn("ReadyPopup", "OnClickPlay");
		Btn("ReadyPopup", "OnClickPlay"); // within the coins' two-second flight
		TestGame.Until(() => TestGame.Active("PlayScene"), "PlayScene not entered");
		Assert.Equal(5, Wallet.GetItemCount("bunnycoin"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EditOpensTheEditSceneAndItsBackKeyReturns()
	{
		TestGame.BootToMain();
		Btn("MainScene", "OnClickEdit");
		TestGame.Until(() => TestGame.Active("EditScene"), "EditScene not entered");
		EngineHost.Key(KeyCode.Escape);
		TestGame.Until(() => TestGame.Active("MainScene"), "MainScene not back");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnEpisodeUnlockedWithCoinsTakesThemAndOpensItsFirstLevel()
	{
		TestGame.BootToMain();
		foreach (var l in D.packages[0].levels) { l.record.locked = false; l.record.isClear = true; l.record.starCount = 1; }
		D.packages[0].record.isClear = true; // 10 stars of the 10 needed: still locked
		D.packages[0].levels[0].record.starCount = 0;
		Wallet.Gain("bunnycoin", 350);
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.ToString());
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.ToString());
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => TestGame.Active("LevelScene"), "LevelScene not entered");
		EngineHost.RunFrames(120);
		Assert.True(D.packages[1].record.locked);
		ClickLevel(10);
		Btn("EpisodeUnlockPopup", "OnClickBuy");
		Assert.Equal(50, Wallet.GetItemCount("bunnycoin"));
		Assert.False(D.packages[1].record.locked);
		Assert.False(D.packages[1].levels[0].record.locked);
		TestGame.Until(() => Scene.CurrentPopup()?.name == "ReadyPopup", "the bunny never reached the new episode");
		Assert.Same(D.packages[1].levels[0], D.currentLevel);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDailyCalendarPaysEachDayOnce()
	{
		BootToMap(dailyPaid: false);
		TestGame.Until(() => Scene.CurrentPopup()?.name == "DailySubPopup", "no daily gift");
		Assert.Equal(5, Wallet.GetItemCount("bunnycoin"));
		Btn("DailySubPopup", "OnClickClose");
		Btn("DailyPopup", "OnClosePopup");
		EngineHost.Key(KeyCode.Escape);
		TestGame.Until(() => TestGame.Active("MainScene"), "MainScene not back");
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => TestGame.Active("LevelScene"), "LevelScene not entered");
		EngineHost.RunFrames(120);
		Assert.Null(Scene.CurrentPopup());
		Assert.Equal(5, Wallet.GetItemCount("bunnycoin"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDailyCalendarReadsItsStartAfterTheLanguageChanges()
	{
		var culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			BootToMap(dailyPaid: false);
			TestGame.Until(() => Scene.CurrentPopup()?.name == "DailySubPopup", "no daily gift");
			Btn("DailySubPopup", "OnClickClose");
			Btn("DailyPopup", "OnClosePopup");
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Scene.ShowPopup("DailyPopup");
			EngineHost.RunFrames(60);
			Assert.True(GameObject.Find("DailyPopup").GetComponent<DailyPopupHandler>().today[0].activeSelf);
			Assert.False(BunnyPopAlarm.IsExpiredSevenDaysDailyReward());
			Assert.Empty(EngineHost.Exceptions);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ABoosterBoughtWithCoinsMovesCoinsToTheBooster()
	{
		TestGame.BootToMain();
		Wallet.Gain("bunnycoin", 30);
		Scene.ShowPopup("ItemStorePopup", BubbleItems.Fire); // as PlayScene opens it for an empty booster
		EngineHost.RunFrames(60);
		Btn("ItemStorePopup", "OnClickItem2");
		Assert.Equal(5, Wallet.GetItemCount("bunnycoin"));
		Assert.Equal(3, Wallet.GetItemCount("fire"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ACoinPackAnsweredUnpaidCreditsNothingAndTheVideoPackPays()
	{
		BootToMap();
		Btn("SettingOverlay", "OnClickStore");
		Assert.Equal("StorePopup", Scene.CurrentPopup()?.name);
		var buy = GameObject.Find("StorePopup").GetComponentsInChildren<StoreItem>(true).ToDictionary(i => i.transform.name, i => i.transform.Find("buy").GetComponent<tk2dUIItem>());
		buy["coin35"].SimulateClick();
		Btn("StorePopup", "OnClickRemoveads");
		EngineHost.RunFrames(60);
		Assert.Equal(0, Wallet.GetItemCount("bunnycoin"));
		Assert.Equal(0, Wallet.GetItemCount("adfree"));
		buy["hotItem"].SimulateClick();
		EngineHost.RunFrames(60);
		Assert.Equal(10, Wallet.GetItemCount("bunnycoin"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
