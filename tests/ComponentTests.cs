using System;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 0.01f, "want " + want + ", got " + got);

	[Fact]
	public void BackgroundsStretchToCoverTheScreen()
	{
		TestGame.BootToMain();
		Near(new Vector3(12.8f * 1024f / 1536f, 12.8f, 1f), GameObject.Find("MainScene/bg").transform.localScale); // texture wider than the screen: fits the height
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => TestGame.Active("PlayScene"), "PlayScene not entered");
		Near(Vector3.one * (12.8f / 9.6f), GameObject.Find("PlayScene/bg").transform.localScale);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayButtonDarkensWhileHeld()
	{
		TestGame.BootToMain();
		var button = GameObject.Find("MainScene/Form/btn/Play/Button").transform;
		var at = (Vector2)GameObject.Find("MainScene/cam").GetComponent<Camera>().WorldToScreenPoint(button.position);
		EngineHost.Press(at);
		EngineHost.RunFrames(2);
		Assert.Equal(Color.gray, button.Find("bg").GetComponent<tk2dSprite>().color);
		EngineHost.Release(at);
		EngineHost.RunFrames(2);
		Assert.Equal(Color.white, button.Find("bg").GetComponent<tk2dSprite>().color);
	}

	[Fact]
	public void ASwitchThatCannotBeHeldDownIgnoresThePointerAfterATap()
	{
		TestGame.BootToMain();
		var go = new GameObject("switch");
		go.SetActive(false);
		var sw = go.AddComponent<IOSSwitch>();
		sw.uiItem = go.AddComponent<tk2dUIItem>();
		sw.bgFront = new GameObject("front").AddComponent<tk2dSprite>();
		sw.bgBack = new GameObject("back").AddComponent<tk2dSprite>();
		var handler = new GameObject("handler");
		handler.AddComponent<MeshRenderer>();
		handler.AddComponent<BoxCollider>();
		handler.AddComponent<tk2dUIItem>();
		sw.handler = handler.AddComponent<tk2dSlicedSprite>();
		foreach (var part in new[] { sw.bgFront.gameObject, sw.bgBack.gameObject, handler }) part.transform.SetParent(go.transform, false);
		sw.canButtonBeHeldDown = false;
		go.SetActive(true);
		EngineHost.RunFrames(2);
		sw.uiItem.SimulateClick();
		EngineHost.RunFrames(30);
		EngineHost.Move(new Vector2(700, 640));
		EngineHost.RunFrames(30);
		Assert.False(sw.IsOn);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheBottomBarSitsOnTheBannerUnlessAdFree()
	{
		TestGame.BootToMain();
		var bottom = GameObject.Find("MainScene").GetComponent<MainSceneHandler>().bottom.transform;
		Assert.Equal(-6.4f + 12.8f * (720 * 50 / 320) / 1280f, bottom.localPosition.y, 3);
		PriveLio.Wallet.Gain("adfree", 1);
		TestGame.Click("MainScene/Form/btn/Edit");
		TestGame.Until(() => TestGame.Active("EditScene"), "EditScene not entered");
		EngineHost.Key(KeyCode.Escape);
		TestGame.Until(() => TestGame.Active("MainScene") && !TestGame.Active("EditScene"), "MainScene not back");
		Assert.Equal(-6.4f, bottom.localPosition.y, 3);
	}

	[Fact]
	public void FootprintsDotTheMapPathAndTheBirdWalksItThereAndBack()
	{
		TestGame.BootToMain();
		var data = DataContainer<Data.Root>.Data;
		data.packages[0].levels[0].record.isClear = true;
		PlayerPrefs.SetString("REWARD_START", DateTime.Now.ToString());
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.ToString());
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => TestGame.Active("LevelScene"), "LevelScene not entered");
		var path = GameObject.Find("LevelScene").GetComponentInChildren<BezierSpline>();
		Assert.Equal(8, path.transform.childCount);
		for (int i = 0; i < 8; i++)
			Near(Vector3.Lerp(path.GetPoint(0f), path.GetPoint(1f), i / 7f), path.transform.GetChild(i).position); // a straight path: even steps
		var bird = path.transform.parent.Find("bird");
		TestGame.Until(() => (bird.position - path.GetPoint(1f)).magnitude < 0.5f, "the bird never reached the end");
		TestGame.Until(() => (bird.position - path.GetPoint(0f)).magnitude < 0.5f, "the bird never came back");
		Assert.Empty(EngineHost.Exceptions);
	}
}
