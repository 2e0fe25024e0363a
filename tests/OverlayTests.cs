using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class OverlayTests
{
	const string Overlay = "UIOverlay/SettingOverlay/";

	[Fact]
	public void RouletteAfterTheVideoPaysTheCoinsOfTheSlotItStopsAt()
	{
		TestGame.ToMap();
		TestGame.Click(Overlay + "coinRoulette");
		var roulette = GameObject.Find("CoinRoulettePopup").GetComponent<CoinRoulettePopupHandler>();
		TestGame.Until(() => Scene.CurrentPopup() == roulette.gameObject && roulette.spinBtn.activeSelf == false, "roulette open");
		TestGame.Click("CoinRoulettePopup/Form/btn/VideoAd");
		Assert.True(roulette.spinBtn.activeSelf);
		int before = PriveLio.Wallet.GetItemCount("bunnycoin");
		roulette.spinBtn.GetComponent<tk2dUIItem>().SimulateClick();
		TestGame.Until(() => roulette.rewardRoot.activeSelf, "spin ends");
		// The first spin is the fixed roll: slot 4 (180°), 50 coins.
		Assert.Equal(180f, roulette.wheel.rotation.eulerAngles.z, 1);
		Assert.Equal(before + 50, PriveLio.Wallet.GetItemCount("bunnycoin"));
		Assert.False(RewardVideoAd.IsPossibleToCoinRoulette());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CoinCounterFollowsTheWallet()
	{
		var h = TestGame.ToMap().GetComponent<SettingOverlayHandler>();
		PriveLio.Wallet.Gain("bunnycoin", 1234 - PriveLio.Wallet.GetItemCount("bunnycoin"));
		Assert.Equal("1,234", h.coincount.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NoticeToggleRemovesThenRegistersTheAlarms()
	{
		var h = TestGame.ToMap().GetComponent<SettingOverlayHandler>(); // the tray keeps the notice item hidden: its message alone
		h.SendMessage("OnClickSettingNotice");
		Assert.False(DataContainer<Data.Root>.Data.options.record.notice);
		Assert.Equal("", PlayerPrefs.GetString("BM_Alarms"));
		h.SendMessage("OnClickSettingNotice");
		Assert.True(DataContainer<Data.Root>.Data.options.record.notice);
		// The seven-day gift is over, so the generic reminders are set.
		Assert.Equal("Daily1,Daily2,Daily3,Daily4,Daily5,Daily14", PlayerPrefs.GetString("BM_Alarms"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShortSwipeMovesThePagerOnePage()
	{
		TestGame.ToMap();
		var view = GameObject.Find(Overlay + "news/view");
		var pager = view.GetComponent<UScrollPage>();
		Assert.Equal(0, pager.CurrentIndex);
		var data = new PointerEventData(EventSystem.current) { position = new Vector2(400, 600) };
		ExecuteEvents.Execute(view, data, ExecuteEvents.beginDragHandler);
		EngineHost.RunFrames(3);
		data.position = new Vector2(300, 600);
		ExecuteEvents.Execute(view, data, ExecuteEvents.dragHandler);
		EngineHost.RunFrames(3);
		ExecuteEvents.Execute(view, data, ExecuteEvents.endDragHandler);
		EngineHost.RunFrames(120);
		Assert.Equal(1, pager.CurrentIndex);
		var dots = GameObject.Find(Overlay + "news/Indicators").GetComponentsInChildren<UnityEngine.UI.Toggle>();
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(dots, d => d.isOn));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RemovingTheShownLastPageShowsThePageBefore()
	{
		TestGame.ToMap();
		var pager = GameObject.Find(Overlay + "news/view").GetComponent<UScrollPage>();
		pager.CurrentIndex = 2;
		EngineHost.RunFrames(3);
		var gone = new System.Collections.Generic.List<int>();
		pager.onDisappearPage += (i, page) => gone.Add(i);
		pager.RemovePage(2);
		EngineHost.RunFrames(60);
		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal(1, pager.CurrentIndex);
		Assert.Equal(new[] { 2 }, gone);
		var dots = GameObject.Find(Overlay + "news/Indicators").GetComponentsInChildren<UnityEngine.UI.Toggle>();
		Assert.Equal(new[] { false, true }, Array.ConvertAll(dots, d => d.isOn));
	}
}
