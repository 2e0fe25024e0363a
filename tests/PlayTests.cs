using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level: the play scene, PuzzleCtrl and BubbleGrid driven by clicks and screen touches.</summary>
public class PlayTests
{
	static PuzzleCtrl Ctrl => Object.FindObjectOfType<PuzzleCtrl>();
	static Data.Root Root => DataContainer<Data.Root>.Data;
	static string Popup => Scene.CurrentPopup() == null ? null : Scene.CurrentPopup().name;
	static BubbleHandler At(int x, int y) => Ctrl.grid.Get(new Point(x, y));

	/// <summary>Boots, then enters level idx of package 0 from the code's own scene change; bubbles (x, y, colour) replace the board when given.</summary>
	static void Play(int idx, int moves = 0, params (int x, int y, int c)[] bubbles) => Play(idx, moves, bubbles.Select(b => (b.x, b.y, b.c, 0)).ToArray());

	/// <summary>As above, with each bubble's type code t.</summary>
	static void Play(int idx, int moves, params (int x, int y, int c, int t)[] bubbles)
	{
		TestGame.BootToMain();
		var level = Root.packages[0].levels[idx];
		if (bubbles.Length > 0) level.bubbles = bubbles.Select(b => new Data.Bubble { x = b.x, y = b.y, c = b.c, t = b.t }).ToArray();
		if (moves > 0) level.clearCondition.moveCount = moves;
		Root.currentPackage = Root.packages[0];
		Root.currentPackage.record.locked = level.record.locked = false; // as a player who got here leaves them
		foreach (var before in Root.currentPackage.levels.Take(idx)) { before.record.isClear = true; before.record.locked = false; }
		Root.currentLevel = level;
		Scene.ChangeTo("PlayScene", new Dictionary<string, object> { { "isEdit", false }, { "addMoveCount", 0 } });
		TestGame.Until(() => Ctrl != null && Ctrl.shooterState == ShooterState.Stay && Popup == null, "play started");
	}

	/// <summary>Taps a point (x, y world units from the shooter) through the automation's tap (ComplexTapElement), which aims there and shoots, then waits for the shot to resolve.</summary>
	static void Shoot(float x, float y = 3f)
	{
		var pc = Ctrl;
		Vector2 p = pc.viewCamera.WorldToScreenPoint(pc.currentPosition.transform.position + new Vector3(x, y, 0f));
		if (Object.FindObjectOfType<ZENTANIX.Server>() == null) { System.Environment.SetEnvironmentVariable("GAME_AUTOMATION_PORT", "0"); GameStart.CreateServer(); }
		new ZENTANIX.Requests.ComplexTapElement((ZENTANIX.SimpleJSON.JSONClass)ZENTANIX.SimpleJSON.JSON.Parse(System.FormattableString.Invariant($"{{\"x\":{p.x},\"y\":{p.y}}}"))).Process();
		EngineHost.RunFrames(5);
		TestGame.Until(() => pc.shooterState == ShooterState.Stay || Popup != null, "shot resolved");
	}

	[Fact]
	public void PlayFromMainShowsTheRibbonAndTutorialThenAShotOfThreePopsAndCostsAMove()
	{
		TestGame.BootToMain();
		TestGame.Click("MainScene/Form/btn/Play/Button");
		TestGame.Until(() => Popup == "ReadyRibbonPopup", "ready ribbon");
		TestGame.Until(() => Popup == "TutorialPopup" && !Scene.IsPopupShowing, "tutorial of level 1");
		TestGame.Click("TutorialPopup/Form/small/smallBtn");
		TestGame.Until(() => Popup == null && Ctrl.shooterState == ShooterState.Stay, "aiming");
		Assert.Equal(30, Ctrl.RemainCount);
		Assert.Equal(0, At(4, 6).bubbleInfo.c); // two reds at the bottom, the shooter red
		Shoot(-0.1f);
		Assert.Null(At(4, 6));
		Assert.Null(At(5, 6));
		Assert.Equal(29, Ctrl.RemainCount);
		Assert.Equal("30", Ctrl.scoreText.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABubbleLeftHangingFromPoppedOnesDrops()
	{
		// red (5,0) holds red (5,1), which holds blue (6,2); green (6,0) stays on the top row.
		Play(5, 0, (5, 0, 0), (6, 0, 1), (5, 1, 0), (6, 2, 2));
		Shoot(0f);
		Assert.Null(At(5, 1));
		Assert.Null(At(6, 2));
		Assert.NotNull(At(6, 0));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ClearingSavesTheRecordUnlocksTheNextLevelAndNextGoesToTheMap()
	{
		Play(5, 0, (4, 0, 0), (5, 0, 0));
		Assert.True(Root.packages[0].levels[6].record.locked);
		Shoot(0f);
		TestGame.Until(() => Popup == "ClearPopup", "clear popup");
		Assert.Equal(Vector3.zero, Ctrl.comboProgress.comboRoot.transform.localScale); // the cleared gauge's combo text stays hidden
		var record = Root.packages[0].levels[5].record;
		Assert.True(record.isClear);
		Assert.Equal(3, record.starCount); // 29 moves left become 500 points each
		Assert.True(record.bestScore > 590);
		Assert.False(Root.packages[0].levels[6].record.locked);
		TestGame.Click("ClearPopup/Form/btn/Next");
		TestGame.Until(() => TestGame.Active("LevelScene"), "map");
		Assert.Empty(EngineHost.Exceptions);
		DataContainer<Data.Root>.Reload(); // saved
		Assert.True(Root.packages[0].levels[5].record.isClear);
		Assert.False(Root.packages[0].levels[6].record.locked);
	}

	[Fact]
	public void RunningOutOfMovesOffersAContinueAndAVideoAddsFive()
	{
		Play(5, 1, (4, 0, 1), (5, 0, 1));
		Shoot(0f);
		TestGame.Until(() => Popup == "ContinuePopup", "continue popup");
		TestGame.Click("ContinuePopup/Form/btn/VideoAd");
		TestGame.Until(() => Popup == null && Ctrl.shooterState == ShooterState.Stay, "play again");
		Assert.Equal(5, Ctrl.RemainCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABoosterUsedThenCancelledLeavesTheWalletAsItWas()
	{
		Play(5);
		PriveLio.Wallet.Gain("lightning", 1, "test");
		TestGame.Click("PlayScene/lightning");
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("lightning"));
		Assert.Equal((int)BubbleType.Lightning, Ctrl.CurrentBubbleType());
		TestGame.Click("PlayScene/lightning");
		Assert.Equal(1, PriveLio.Wallet.GetItemCount("lightning"));
		Assert.Equal((int)BubbleType.Normal, Ctrl.CurrentBubbleType());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ABabyBubbleSetAgainKeepsItsAnimation()
	{
		Play(5, 0, (4, 0, 0, 0), (5, 0, 1, BubbleType.Baby));
		At(5, 0).SetData(At(5, 0).bubbleInfo);
		EngineHost.RunFrames(1);
		Assert.True(At(5, 0).spineAnimator != null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AComboRightAfterAShortStreakKeepsTheGaugeShown()
	{
		Play(5);
		var combo = Ctrl.comboProgress;
		combo.SetGauge(2, new Data.Bubble(), true); // under 3: the gauge slides out after a second
		EngineHost.RunFrames(30);
		combo.SetGauge(3, new Data.Bubble(), true);
		EngineHost.RunFrames(120);
		Assert.True(combo.gaugeRoot.activeSelf);
		Assert.Equal(0.7f, combo.gaugeRoot.transform.localPosition.x, 3); // not slid out
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StarsAreTheHighestThresholdReached()
	{
		Play(5); // thresholds 270, 430, 590
		var progress = Ctrl.scoreProgress;
		foreach (var (score, stars) in new[] { (269, 0), (270, 1), (589, 2), (590, 3) })
		{
			var info = new ScoreInfo { score = score };
			progress.SetProgress(info);
			Assert.Equal(stars, info.star);
		}
	}

	[Fact]
	public void UnlinkedSearchFindsOnlyBubblesWithNoPathToTheTopRow()
	{
		// (5,0) holds (5,1) holds (5,2) and (6,2); (9,0) holds (9,1)
		Play(5, 0, (5, 0, 0), (5, 1, 1), (5, 2, 2), (6, 2, 0), (9, 0, 1), (9, 1, 2));
		Assert.Empty(Ctrl.grid.GetUnLinkBubble());
		At(5, 1).state = BubbleState.FireMatch; // hit by a blast: keeps its state and holds nothing up
		Assert.Equal(new[] { (5, 2), (6, 2) }, Ctrl.grid.GetUnLinkBubble().Select(b => (b.bubbleInfo.x, b.bubbleInfo.y)).OrderBy(p => p));
		Assert.Equal(BubbleState.FireMatch, At(5, 1).state);
		Ctrl.grid.Destroy(new Point(5, 1));
		Assert.Equal(new[] { (5, 2), (6, 2) }, Ctrl.grid.GetUnLinkBubble().Select(b => (b.bubbleInfo.x, b.bubbleInfo.y)).OrderBy(p => p));
	}

	[Fact]
	public void AnEscapeLineOnTheInputOpensTheExitPopupInPlayAndTheNextClosesIt()
	{
		Play(5);
		HostInput.Line("Escape");
		TestGame.Until(() => Popup == "ExitPopup" && !Scene.IsPopupShowing, "exit popup");
		EngineHost.RunFrames(60); // back presses less than a second apart are ignored
		HostInput.Line("Escape");
		TestGame.Until(() => Popup == null, "exit popup closed");
		Assert.True(TestGame.Active("PlayScene"));
		Assert.Empty(EngineHost.Exceptions);
	}
	[Fact]
	public void AfterAFailRetryReplaysTheLevelWithFullMovesAndCloseGoesToTheMap()
	{
		Play(5, 1, (4, 0, 1), (5, 0, 1));
		for (int round = 0; round < 2; round++)
		{
			Shoot(0.05f * round); // an aim the same as the last shot's shows no guide until it moves
			TestGame.Until(() => Popup == "ContinuePopup", "continue popup");
			TestGame.Click("ContinuePopup/Form/btn/No");
			TestGame.Until(() => Popup == "FailPopup" && !Scene.IsPopupShowing, "fail popup");
			if (round == 1) break;
			TestGame.Click("FailPopup/Form/btn/Retry");
			TestGame.Until(() => Popup == null && Ctrl.shooterState == ShooterState.Stay, "level replayed");
			Assert.Equal(1, Ctrl.RemainCount);
			Assert.Equal(2, Ctrl.grid.GetRemainBubbles().Count); // the shot bubble is gone
		}
		TestGame.Click("FailPopup/Form/btn/Close");
		TestGame.Until(() => TestGame.Active("LevelScene"), "map");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AfterAClearReplayPlaysTheSameLevelAgainAndCloseGoesToTheMap()
	{
		Play(5, 0, (4, 0, 0), (5, 0, 0));
		for (int round = 0; round < 2; round++)
		{
			Shoot(0.05f * round);
			TestGame.Until(() => Popup == "ClearPopup" && !Scene.IsPopupShowing, "clear popup");
			if (round == 1) break;
			TestGame.Click("ClearPopup/Form/btn/Replay");
			TestGame.Until(() => Popup == null && Ctrl.shooterState == ShooterState.Stay, "level replayed");
			Assert.Same(Root.packages[0].levels[5], Root.currentLevel);
			Assert.Equal(24, Ctrl.RemainCount);
			Assert.Equal("0", Ctrl.scoreText.text);
			Assert.Equal(2, Ctrl.grid.GetRemainBubbles().Count);
		}
		TestGame.Click("ClearPopup/Form/btn/Close");
		TestGame.Until(() => TestGame.Active("LevelScene"), "map");
		Assert.Empty(EngineHost.Exceptions);
	}
	[Fact]
	public void IceNextToAMatchThawsIntoABubbleOfItsColourAndPopsOnTheNextMatch()
	{
		Play(5, 0, (4, 0, 0, 0), (5, 0, 0, 0), (6, 0, 2, BubbleType.Ice), (7, 0, 0, 0));
		Shoot(0f);
		Assert.Null(At(5, 0));
		Assert.Equal((BubbleType.Normal, 0), (At(6, 0).bubbleInfo.t, At(6, 0).bubbleInfo.c)); // thawed, not popped
		Shoot(0.6f);
		TestGame.Until(() => Popup == "ClearRibbonPopup" || Popup == "ClearPopup", "board cleared");
		Assert.Empty(EngineHost.Exceptions);
	}
}
