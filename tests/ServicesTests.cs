using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PriveLio;
using PriveLio.MultiPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : IDisposable
{
	static Data.Root Root => DataContainer<Data.Root>.Data;
	readonly string persistent = Directory.CreateTempSubdirectory().FullName;
	HttpListener server;
	readonly List<string> hits = new List<string>();

	public ServicesTests()
	{
		Wallet.current = null; // the last test's wallet stays in the last test's folder
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(TestGame.Repo, "Assets"));
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", persistent);
		Reset();
	}

	static void Reset()
	{
		EngineHost.Reset();
		Context.BMPlatform = null;
		Platform.Init();
		DataContainer<Data.Root>.SetPostfix("MASTER");
		DataContainer<Data.Root>.Reload();
	}

	// A loopback server that GAME_HTTP_BASE points at: records each path and query, answers from bodies by path
	// (404 for a path given a null body).
	void Serve(Dictionary<string, string> bodies)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Environment.SetEnvironmentVariable("GAME_HTTP_BASE", "http://127.0.0.1:" + port);
		server.BeginGetContext(Answer, bodies);
	}

	void Answer(IAsyncResult ar)
	{
		HttpListenerContext ctx;
		try { ctx = server.EndGetContext(ar); server.BeginGetContext(Answer, ar.AsyncState); } catch (Exception) { return; }
		string body;
		lock (hits)
		{
			hits.Add(ctx.Request.Url.PathAndQuery);
			if (((Dictionary<string, string>)ar.AsyncState).TryGetValue(ctx.Request.Url.AbsolutePath, out body) && body == null) ctx.Response.StatusCode = 404;
		}
		var bytes = System.Text.Encoding.UTF8.GetBytes(body ?? "x");
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	int Hits(string part) { lock (hits) return hits.FindAll(h => h.Contains(part)).Count; }

	public void Dispose()
	{
		server?.Close();
		Wallet.current = null; // game statics outlive the test
		Environment.SetEnvironmentVariable("GAME_HTTP_BASE", null);
	}

	static void Press(string name) => GameObject.Find(name).GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));

	static string Scene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	[Fact]
	public void ConsentAgreedOnceIsNotAskedAgainAndOptOutIsSaved()
	{
		GameStart.RegisterAll();
		GameStart.Boot();
		EngineHost.RunFrames(2);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<ConsentWorld>());
		GameObject.Find("termsOfServiceToggle").GetComponent<Toggle>().isOn = true;
		Press("StartPlayingButton");
		Assert.True(EngineHost.RunUntil(() => Scene() == "Play", 60));

		Reset();
		GameStart.Boot();
		Assert.True(EngineHost.RunUntil(() => Scene() == "Play", 60));
		Assert.Null(UnityEngine.Object.FindObjectOfType<ConsentWorld>());
		global::Scene.ShowPopup("MenuPopup");
		EngineHost.RunFrames(30);
		GameObject.Find("MenuPopup").SendMessage("OnClickChangeConsentStatus");
		GameObject.Find("targetingAdsToggle").GetComponent<Toggle>().isOn = true;
		Press("SaveButton");
		Reset();
		Assert.True(Platform.IsTargetingAdsAgreed);
	}

	[Fact]
	public void DWATTLightEventReachesTheServer()
	{
		Serve(new Dictionary<string, string>());
		DWATTLight.logEvent("BootTime", "1.5");
		Assert.True(SpinUntil(() => Hits("e=BootTime&v1=1.5") == 1));
		Assert.StartsWith("/log.xlg?a=bubble", hits[0]);
	}

	[Fact]
	public void DWATTHelperSendsItsLinesAndTheSessionAtQuit()
	{
		Serve(new Dictionary<string, string>());
		TestGame.BootToMain();
		Assert.True(RunUntil(() => Hits("&e=BootTime&") == 1));
		EngineHost.Quit(); // as the start does when its input ends
		Assert.True(RunUntil(() => Hits("&e=session&") == 1));
		Assert.Equal(2, Profile.AccumSessionCount); // one count each from DWATTHelper and FirebaseAnalyticsHelper
	}

	static bool SpinUntil(Func<bool> cond) => System.Threading.SpinWait.SpinUntil(cond, 5000);

	// Frames at real pace, for waits on HTTP.
	static bool RunUntil(Func<bool> cond, int frames = 2000)
	{
		for (int i = 0; i < frames && !cond(); i++) { EngineHost.Frame(); System.Threading.Thread.Sleep(5); }
		return cond();
	}

	[Fact]
	public void CrossPromotionListIsFetchedOnceADay()
	{
		Serve(new Dictionary<string, string> { ["/api/v1/data"] = "{\"video\":[{\"repo_id\":\"r1\",\"asset_url\":\"http://cdn.example/cp/main1.mp4\",\"store_url\":\"market://details?id=com.a.one&hl=en\",\"cpi\":0.5,\"desc\":\"One\"}]," +
			"\"banner\":[{\"repo_id\":\"r2\",\"asset_url\":\"http://cdn.example/cp/icon2.unity3d\",\"store_url\":\"market://details?id=com.a.two\",\"cpi\":0.25}]}" });
		GameStart.RegisterAll();
		for (int run = 0; run < 2; run++)
		{
			Reset();
			EngineHost.LoadScene("Play");
			Assert.True(RunUntil(() => CrossPromotionManagerV2.Instance.IsInitialized));
		}
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Hits("/api/v1/data?appid=com.privelio.go.bubble"), Hits("/cp/main1.mp4"), Hits("/cp/icon2.unity3d") });
		EngineHost.RunFrames(5); // the tile is not shown yet
		CrossPromotionManagerV2.Instance.Show("MainScene", CP_Mode.MAIN);
		Assert.True(RunUntil(() => Hits("com.a.one?&idfa=") == 1));
		Assert.Equal(1, Hits("&c=MainScene&")); // the impression of the shown tile, not one at build
		CrossPromotionManagerV2.Instance.StartOnClickCo(UnityEngine.Object.FindObjectOfType<CP_BtnMain>().CurCP);
		Assert.True(RunUntil(() => Hits("com.a.one?&af_siteid=") == 1));
	}

	[Fact]
	public void CrossPromotionIconAnsweredWithAnErrorIsFetchedAgain()
	{
		var bodies = new Dictionary<string, string> { ["/cp/icon2.unity3d"] = null, ["/api/v1/data"] =
			"{\"banner\":[{\"repo_id\":\"r2\",\"asset_url\":\"http://cdn.example/cp/icon2.unity3d\",\"store_url\":\"market://details?hl=en&id=com.a.two\",\"cpi\":0.25}]}" };
		Serve(bodies);
		GameStart.RegisterAll();
		EngineHost.LoadScene("Play");
		Assert.True(RunUntil(() => Hits("/cp/icon2.unity3d") == 1));
		Assert.False(RunUntil(() => CrossPromotionManagerV2.Instance.IsInitialized, 100)); // the 404 is not taken for the icon
		lock (hits) bodies["/cp/icon2.unity3d"] = "bundle";
		Reset();
		EngineHost.LoadScene("Play");
		Assert.True(RunUntil(() => CrossPromotionManagerV2.Instance.IsInitialized));
		Assert.Equal(2, Hits("/cp/icon2.unity3d"));
	}

	[Fact]
	public void CloudSaveThenLoadGivesBackTheContext()
	{
		Playtomic.Initialize("bubble", "bubble_private", ""); // its object went with the last engine reset
		bool? saved = null, loaded = null;
		Root.packages[0].levels[2].record.starCount = 3;
		Root.packages[0].levels[2].SaveContext();
		PlaytomicCloud.SaveUserDataToCloud(ok => saved = ok); // logs in through the Facebook stand-in
		Assert.True(RunUntil(() => saved != null) && saved.Value);
		Root.packages[0].levels[2].record.starCount = 1;
		Root.packages[0].levels[2].SaveContext();
		PlaytomicCloud.LoadUserDataFromCloud(ok => loaded = ok);
		Assert.True(RunUntil(() => loaded != null) && loaded.Value);
		DataContainer<Data.Root>.Reload();
		Assert.Equal(3, Root.packages[0].levels[2].record.starCount);
	}

	[Fact]
	public void CloudLoadWithNothingSavedKeepsTheProgress()
	{
		Playtomic.Initialize("bubble", "bubble_private", "");
		bool? loaded = null;
		Root.packages[0].levels[2].record.starCount = 3;
		Root.packages[0].levels[2].SaveContext();
		PlaytomicCloud.LoadUserDataFromCloud(ok => loaded = ok); // a new player: nothing in the cloud
		Assert.True(RunUntil(() => loaded != null));
		Assert.False(loaded.Value);
		DataContainer<Data.Root>.Reload();
		Assert.Equal(3, Root.packages[0].levels[2].record.starCount);
	}

	[Fact]
	public void CloudGameVariableIsSavedWholeAndReadByField()
	{
		Playtomic.Initialize("bubble", "bubble_private", "");
		object saved = null, title = null, link = "none";
		PlaytomicCloud.SaveGameVariable("notice", new Dictionary<string, object> { ["title"] = "hello" }, ok => saved = ok);
		Assert.True(RunUntil(() => saved != null) && (bool)saved);
		PlaytomicCloud.LoadGameVariable("notice.title", value => title = value);
		PlaytomicCloud.LoadGameVariable("notice.link", value => link = value); // never saved
		Assert.True(RunUntil(() => title != null && link == null));
		Assert.Equal("hello", title);
	}

	[Fact]
	public void LeaderboardSyncTakesARecordOfFewerLevels()
	{
		Playtomic.Initialize("bubble", "bubble_private", "");
		var board = new GameObject("PlaytomicLeaderboard").AddComponent<PlaytomicLeaderboard>();
		Facebook.Unity.AccessToken.CurrentAccessToken = null;
		board.SaveAllPackageLevelClearInfo(); // logged out: nothing to do
		Facebook.Unity.FB.LogInWithReadPermissions();
		var package = Root.packages[0];
		package.record.locked = false; // opened on the map
		var levels = package.levels;
		package.levels = levels[..^1];
		board.SavePackageLevelClearInfo(package); // saved before an update added the last level
		package.levels = levels;
		SYNC_MESSAGE? sync = null;
		board.SyncPackageLevelClearInfo(package, (message, _) => sync = message);
		Assert.Equal(SYNC_MESSAGE.SUCCESS_NOTCHANGED, sync);
	}

	[Fact]
	public void MetAchievementIsReportedOnce()
	{
		TestGame.BootToMain();
		global::Scene.ShowPopup("GooglePlayPopup", null); // the overlay's Google buttons are kept hidden by its code
		try
		{
			Root.userdata.record.useItemRainbowCount = 10;
			Root.userdata.SaveContext();
			TestGame.Click("PopupWnd/GooglePlayPopup/signIn");
			TestGame.Click("PopupWnd/GooglePlayPopup/achievement"); // shown once signed in: reports
			DataContainer<Data.Root>.Reload();
			TestGame.Click("PopupWnd/GooglePlayPopup/achievement");
			Assert.Single(GooglePlayGames.PlayGamesPlatform.Instance.Reports, "use_rainbow 100");
		}
		finally { Social.Active = null; }
	}

	[Fact]
	public void WatchedVideosUseUpTheDailyAllowance()
	{
		TestGame.BootToMain();
		for (int i = 0; i < 5; i++) RewardVideoAd.ShowVideo(watched => { });
		Assert.False(RewardVideoAd.IsPossibleToShowVideo());
		PlayerPrefs.SetString("REWARD_DATE", DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd 00:00:00"));
		Assert.True(RewardVideoAd.IsPossibleToShowVideo()); // the next day
	}

	[Fact]
	public void PushMessageWithAnItemAddsItToTheWallet()
	{
		SeltaVex.Push.AddMessageHandler(SeltaVex.Push.ProcessGainItem);
		try
		{
			int before = Wallet.GetItemCount("rainbow");
			Firebase.Messaging.FirebaseMessaging.Deliver(new Firebase.Messaging.FirebaseMessage { Data = new Dictionary<string, string> { ["title"] = "Gift", ["desc"] = "For you", ["item"] = "rainbow", ["amount"] = "3" } });
			Assert.Equal(before + 3, Wallet.GetItemCount("rainbow"));
		}
		finally { SeltaVex.Push.RemoveMessageHandler(SeltaVex.Push.ProcessGainItem); }
	}

	[Fact]
	public void MatchOverTheEditorReachesPlayAndFinishes()
	{
		var got = new List<object>();
		Action<object> recv = got.Add, fin = got.Add;
		Match.OnRecv += recv;
		Match.OnFin += fin;
		try
		{
			Match.SetActive(new PriveLio.MultiPlayer.Editor.MatchEditor101());
			bool? opened = null, rematch = null;
			Match.Open(0, ok => opened = ok);
			Assert.True(EngineHost.RunUntil(() => opened == true, 120));
			Match.Ready("me", "hello", (user, msg) => got.Add(msg));
			Assert.True(EngineHost.RunUntil(() => MatchImplBase.State == MatchImplBase.STATE.PLAY && got.Count == 1, 120));
			Match.Send(7);
			Assert.True(EngineHost.RunUntil(() => got.Count == 2, 120));
			Match.Fin("done");
			Assert.Equal(MatchImplBase.STATE.FIN, MatchImplBase.State);
			Match.ReMatch(true, ok => rematch = ok);
			Assert.True(EngineHost.RunUntil(() => rematch == true, 120));
			Match.Close(false);
			Assert.Equal(new object[] { "hello", 7, "done" }, got.ToArray());
			Assert.False(Match.IsOpen);
		}
		finally { Match.OnRecv -= recv; Match.OnFin -= fin; }
	}
}
