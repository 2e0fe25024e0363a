using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the start lays out, tapped at screen points as a player or designer would.</summary>
public class LayoutTests
{
	static Data.Root D => DataContainer<Data.Root>.Data;

	static Camera Cam(GameObject entry) => entry.transform.Find("cam").GetComponent<Camera>();

	/// <summary>A press, then a release two frames later, at the screen point of world point at in the entry's view.</summary>
	static void Tap(GameObject entry, Vector3 at)
	{
		Vector2 p = Cam(entry).WorldToScreenPoint(at);
		EngineHost.Press(p);
		EngineHost.RunFrames(2);
		EngineHost.Release(p);
		EngineHost.RunFrames(40);
	}

	static tk2dUIItem Button(string entry, string method) =>
		GameObject.Find(entry).GetComponentsInChildren<tk2dUIItem>(true).First(i => i.SendMessageOnClickMethodName == method);

	/// <summary>Level 6 (no tutorial) entered by the code's own scene change, as a player who cleared the levels before.</summary>
	static PuzzleCtrl PlayLevel6()
	{
		TestGame.BootToMain();
		D.currentPackage = D.packages[0];
		foreach (var l in D.currentPackage.levels.Take(6)) { l.record.isClear = true; l.record.locked = false; }
		D.currentLevel = D.currentPackage.levels[5];
		Scene.ChangeTo("PlayScene", new Dictionary<string, object> { { "isEdit", false }, { "addMoveCount", 0 } });
		PuzzleCtrl pc = null;
		TestGame.Until(() => (pc = UnityEngine.Object.FindObjectOfType<PuzzleCtrl>()) != null && pc.shooterState == ShooterState.Stay && Scene.CurrentPopup() == null, "aiming");
		return pc;
	}

	[Fact]
	public void AShotLowAtASideWallBouncesInsideTheScreen()
	{
		var pc = PlayLevel6();
		Vector2 p = pc.viewCamera.WorldToScreenPoint(pc.currentPosition.transform.position + new Vector3(3f, 1f, 0f));
		EngineHost.Press(p); EngineHost.Frame();
		EngineHost.Move(p + Vector2.up); EngineHost.Frame();
		EngineHost.Release(p + Vector2.up); EngineHost.Frame();
		float maxX = 0f;
		TestGame.Until(() =>
		{
			maxX = UnityEngine.Object.FindObjectsOfType<BubbleHandler>().Select(b => pc.viewCamera.WorldToScreenPoint(b.transform.position).x).Append(maxX).Max();
			return pc.shooterState == ShooterState.Stay;
		}, "shot resolved");
		Assert.InRange(maxX, 360f, 720f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFireBubblePopsWithoutAnException()
	{
		var pc = PlayLevel6();
		var fire = pc.grid.Get(new Point(0, 0));
		fire.SetData(new Data.Bubble { x = 0, y = 0, c = 0, t = BubbleType.Fire });
		fire.StartCoroutine(fire.CoAnimationSpecialMatch(0f, new Point(0, 0), (b, i) => { }));
		EngineHost.RunFrames(60);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDailyRewardPaysOneCellOnly()
	{
		TestGame.BootToMain();
		Scene.QueuePopup("DailyRewardPopup");
		TestGame.Until(() => Scene.CurrentPopup()?.name == "DailyRewardPopup" && !Scene.IsPopupShowing, "daily reward shown");
		var popup = Scene.CurrentPopup();
		EngineHost.RunFrames(120);
		int paid = 0;
		PriveLio.Wallet.itemChangedCallback += (item, count) => paid++;
		var cells = popup.GetComponent<DailyRewardPopupHandler>().dailyCells;
		Tap(popup, cells[0].transform.position);
		Tap(popup, cells[1].transform.position);
		Assert.Equal(1, paid);
	}

	[Fact]
	public void ACalendarDayClaimTheNextMorningGrantsTheNextDay()
	{
		TestGame.Fresh();
		PriveLio.DailyReward.timeType = PriveLio.DailyReward.TIME_TYPE.DAY_1;
		PriveLio.DailyReward.MarkTodayReward();
		// Day 1 claimed yesterday at 23:59, less than 24 hours ago.
		PlayerPrefs.SetString("PriveLioDailyRewardDateTime", DateTime.Now.Date.AddMinutes(-1).ToString("yyyy/MM/dd HH:mm:ss"));
		bool due = PriveLio.DailyReward.IsRewardDay();
		int day = PriveLio.DailyReward.GetRewardDay();
		PriveLio.DailyReward.timeType = PriveLio.DailyReward.TIME_TYPE.HOUR_24;
		Assert.True(due);
		Assert.Equal(2, day);
	}

	[Fact]
	public void Level2sMarkerOpensItsReadyPopupWhichSellsNoExtraMoves()
	{
		TestGame.ToMap();
		var level = GameObject.Find("GameScene/LevelScene");
		Tap(level, UnityEngine.Object.FindObjectsOfType<LevelHandler>().First(l => l.level.levelNumber == 1).transform.position);
		var ready = GameObject.Find("PopupWnd/ReadyPopup");
		Assert.Same(ready, Scene.CurrentPopup());
		TestGame.Until(() => !Scene.IsPopupShowing, "ReadyPopup shown");
		Tap(ready, Button("PopupWnd/ReadyPopup", "OnClickMoveUp").transform.position);
		Tap(ready, Button("PopupWnd/ReadyPopup", "OnClickPlay").transform.position);
		TestGame.Until(() => TestGame.Active("PlayScene") && UnityEngine.Object.FindObjectOfType<PuzzleCtrl>().RemainCount > 0, "play started");
		Assert.Equal(D.packages[0].levels[1].clearCondition.moveCount, UnityEngine.Object.FindObjectOfType<PuzzleCtrl>().RemainCount);
	}

	[Fact]
	public void ButtonsTheOverlayHidesTakeNoTap()
	{
		var overlay = TestGame.ToMap();
		var hidden = new[] { "OnClickSignIn", "OnClickFacebookLogIn", "OnClickAchieve", "OnClickLeader", "OnClickSpecialPack", "OnClickEventhunting", "OnClickLevelClear", "OnClickSettingSfx" }
			.Select(m => Button("UIOverlay/SettingOverlay", m)).ToArray();
		var taken = new List<string>();
		foreach (var item in hidden) item.OnDown += () => taken.Add(item.SendMessageOnClickMethodName);
		foreach (var item in hidden)
		{
			Tap(overlay, item.transform.position);
			while (Scene.CurrentPopup() != null) { Scene.ClosePopup(Scene.CurrentPopup().name, null); EngineHost.RunFrames(30); }
		}
		Assert.Empty(taken);
	}

	[Fact]
	public void TheBgmButtonAndTheSavedSettingAgree()
	{
		var overlay = TestGame.ToMap();
		var menu = Button("UIOverlay/SettingOverlay", "OpenAnimation").transform.position;
		Tap(overlay, menu);
		Tap(overlay, Button("UIOverlay/SettingOverlay", "OnClickSettingBgm").transform.position);
		Tap(overlay, menu); // closes the tray: its items rest behind the tray button
		Tap(overlay, menu);
		Assert.False(BMSoundHelper.EnableBGM);
		Assert.Equal("icon_bgm_off", overlay.GetComponent<SettingOverlayHandler>().bgmIcon.spriteName);
		Assert.All(overlay.GetComponentsInChildren<IOSSwitch>(true), s => Assert.False(s.IsOn));
	}

	[Fact]
	public void TheOpenTrayClosesFromBigCloseAndKeepsTheBgmSetting()
	{
		var overlay = TestGame.ToMap();
		var setting = overlay.GetComponent<SettingOverlayHandler>();
		Tap(overlay, setting.menu.transform.position);
		Tap(overlay, setting.bigclose.transform.position);
		Assert.False(setting.bigclose.activeSelf);
		Assert.All(setting.items, i => Assert.Equal(setting.menu.transform.localPosition.x, i.transform.localPosition.x, 3));
		Assert.True(BMSoundHelper.EnableBGM);
	}

	[Fact]
	public void TheMenusNoticeAndAchievementButtonsAreTheObjectsItsCodeHides()
	{
		TestGame.BootToMain();
		var main = GameObject.Find("GameScene/MainScene");
		Tap(main, Button("GameScene/MainScene", "OnClickMenu").transform.position);
		var menu = GameObject.Find("PopupWnd/MenuPopup");
		TestGame.Until(() => Scene.CurrentPopup() == menu && !Scene.IsPopupShowing, "menu shown");
		EngineHost.RunFrames(30);
		bool notice = D.options.record.notice;
		foreach (var m in new[] { "OnClickSettingNotice", "OnClickAchievement" })
			Tap(menu, Button("PopupWnd/MenuPopup", m).transform.position);
		Assert.Equal((notice, menu), (D.options.record.notice, Scene.CurrentPopup()));
	}

	[Fact]
	public void EachShippedWolfLevelKeepsItsWolfOffTheTopRow()
	{
		foreach (var f in Directory.GetFiles(Path.Combine(TestGame.Repo, "Assets/Data/text"), "*.txt", SearchOption.AllDirectories))
			Assert.DoesNotMatch("\"y\":0,\"c\":[0-9]+,\"t\":110[01]\\b", File.ReadAllText(f));
	}

	[Fact]
	public void EditorClicksOnCellsPaintThemAndNothingElse()
	{
		TestGame.Fresh();
		GameStart.RegisterAll();
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(TestGame.Repo); // the editor reads the split files there
		try
		{
			new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			var entry = GameStart.BuildEntry(new GameObject("GameScene"), "EditScene", 0f, 1);
			var editor = entry.GetComponent<EditSceneHandler>();
			editor.OnEnterScene(null);
			var old = editor.editCtrl.GetBubbles();
			// Each button takes a press at its middle, where no cell lies; the pointer leaves it between the top rows.
			foreach (var item in entry.GetComponentsInChildren<tk2dUIItem>())
			{
				Vector2 p = Cam(entry).WorldToScreenPoint(item.transform.position), off = new Vector2(p.x, 1230f);
				EngineHost.Press(p);
				EngineHost.Frame();
				Assert.True(item.IsPressed, item.name);
				EngineHost.Move(off);
				EngineHost.Frame();
				EngineHost.Release(off);
				EngineHost.Frame();
			}
			Assert.Equal(old.Select(b => b.c), editor.editCtrl.GetBubbles().Select(b => b.c));
			Tap(entry, Button("GameScene/EditScene", "OnClickPurple").transform.position);
			foreach (var (x, y) in new[] { (4, 0), (5, 11), (4, 14) })
				Tap(entry, editor.editCtrl.board.transform.TransformPoint(Coordinate.PuzzleToWorld(x, y)));
			var bubbles = editor.editCtrl.GetBubbles();
			Assert.Equal(((int)BubbleColor.Purple, 0), (editor.editCtrl.currentBubble.c, editor.editCtrl.currentBubble.t));
			// (5,11) and (4,14) were empty; on (4,0) the purple stacks over the colour there; the other cells stay.
			Assert.Equal(old.Select(b => b.x == 4 && b.y == 0 ? 40 + b.c : b.c).Append(4).Append(4), bubbles.OrderBy(b => (b.x, b.y) is (5, 11) or (4, 14)).Select(b => b.c));
			Tap(entry, Button("GameScene/EditScene", "OnClickClear").transform.position);
			Assert.Empty(editor.editCtrl.GetBubbles());
		}
		finally { Directory.SetCurrentDirectory(cwd); }
	}
}
