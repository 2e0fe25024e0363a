using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void ChangeToEntersTheNewSceneLeavesTheOldAndBackReturns()
	{
		TestGame.BootToMain();
		Scene.ChangeTo("LevelScene", new object[] { false, false });
		TestGame.Until(() => TestGame.Active("LevelScene") && Scene.CurrentScene().name == "LevelScene", "LevelScene not entered");
		Assert.False(TestGame.Active("MainScene"));
		Assert.True(Scene.Back());
		TestGame.Until(() => TestGame.Active("MainScene") && !TestGame.Active("LevelScene"), "Back did not return to MainScene");
	}

	[Fact]
	public void AQueuedPopupShowsAfterTheOneAboveItClosesAndGetsItsResult()
	{
		TestGame.BootToMain();
		var results = new List<object>();
		Scene.ShowPopup("AlertPopup", null, r => results.Add("alert:" + r));
		Scene.QueuePopup("UpdatePopup", null, r => results.Add("update:" + r));
		TestGame.Until(() => !Scene.IsPopupShowing, "AlertPopup not shown");
		Assert.Equal("AlertPopup", Scene.CurrentPopup().name);
		Assert.False(TestGame.Active("UpdatePopup"));
		Assert.True(Scene.ClosePopup("AlertPopup", 7));
		TestGame.Until(() => Scene.CurrentPopup() != null && Scene.CurrentPopup().name == "UpdatePopup" && !Scene.IsPopupShowing, "UpdatePopup not shown after AlertPopup");
		Assert.Equal(new object[] { "alert:7" }, results);
		Assert.True(Scene.ClosePopup("UpdatePopup", "done"));
		TestGame.Until(() => Scene.CurrentPopup() == null, "UpdatePopup not closed");
		Assert.Equal(new object[] { "alert:7", "update:done" }, results);
	}

	[Fact]
	public void AClosingPopupAnimationEndsTheWaitOfItsUnfinishedShow()
	{
		TestGame.BootToMain();
		var anim = GameObject.Find("PopupWnd").transform.Find("TutorialPopup").GetComponent<PopupAnimation>();
		anim.ShowDirection = DIRECTION.UP;
		var show = anim.CoShowAnimation();
		Assert.True(show.MoveNext()); // waits for the show's sequence
		EngineHost.RunFrames(5);
		anim.AnimateClose();
		EngineHost.RunFrames(30);
		Assert.False(show.MoveNext());
	}

	[Fact]
	public void BMPoolHandsAnAbandonedItemOutAgain()
	{
		TestGame.Fresh();
		GameStart.RegisterAll();
		var parent = new GameObject("parent").transform;
		var first = BMPool.GetItem<LevelHandler>("Level", parent);
		BMPool.Abandon(first.gameObject);
		Assert.Same(first, BMPool.GetItem<LevelHandler>("Level", parent));
		Assert.NotSame(first, BMPool.GetItem<LevelHandler>("Level", parent));
	}

	[Fact]
	public void CircularQueneDropsTheOldestPastItsCapacity()
	{
		var history = new CircularQuene<string>(2);
		history.Add("a"); history.Add("b"); history.Add("c");
		Assert.Equal(2, history.Count);
		Assert.Equal("c", history.Pop());
		Assert.Equal("b", history.Pop());
		Assert.Equal(0, history.Count);
	}
}
