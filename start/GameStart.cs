// The start: registers the scene builders ("Loading", "Play") and the prefabs the code loads by name,
// as the missing scene and prefab files would. Public so that tests build the same scenes.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class GameStart
{
	public static readonly string[] Scenes = { "MainScene", "LevelScene", "PlayScene", "EditScene" };
	public static readonly string[] Popups = {
		"AlertPopup", "ClearPopup", "ClearRibbonPopup", "CoinRoulettePopup", "ContinuePopup", "DailyPopup", "DailyRewardPopup",
		"DailySubPopup", "EpisodeUnlockPopup", "ExitPopup", "FacebookLikePopup", "FacebookResultPopup", "FailPopup", "FeedBackPopup",
		"GooglePlayPopup", "HavingFunCompletePopup", "HavingFunPopup", "ItemStorePopup", "MenuPopup", "MoreBubblesPopup",
		"MoveLeftRibbonPopup", "RatePopup", "ReadyPopup", "ReadyRibbonPopup", "RewardPopup", "SpecialQuestPopup",
		"SpecialQuestSubPopup", "SpecialSalePopup", "StorePopup", "TutorialPopup", "UpdatePopup" };
	public static readonly string[] Overlays = { "SettingOverlay" };

	/// <summary>Objects each entry's code finds by path (text leaves get a TextMeshPro); "{7}" repeats 0..6.</summary>
	static readonly string Paths = @"
ClearPopup: Form/scoreText Form/event/Next/text Form/noEvent/Next/text
CoinRoulettePopup: Form/Spin/Reward/RewardAni/Title Form/Spin/Reward/RewardAni/Button/Ok/text Form/Spin/Reward/RewardAni/RewardMessage Form/btn/ShowAds/text Form/btn/NoAds/text Form/btn/Spin/text Form/bg/title-bg/text
ContinuePopup: Form/title-bg/text Form/AdsContents/ShowAds/BtnShowAds/text Form/AdsContents/ShowAds/BtnShowAds/title Form/AdsContents/ShowAds/message Form/AdsContents/Buy/message Form/AdsContents/Buy/BtnBuy/text Form/DefaultContents/bg-in3/BtnBuy/text
DailyPopup: Form/schedule/{7}/day Form/schedule/{7}/today Form/btn/ok/text Form/bg/title-bg/level Form/bg/bg-in3/message
DailyRewardPopup: Form/bg/title-bg/title Form/bg/bg-in3/0 Form/bg/bg-in3/1 Form/bg/bg-in3/2
DailySubPopup: Form/title Form/btn/get/text
EpisodeUnlockPopup: Form/bg/title-bg/level Form/bg/bg-in3/message Form/message Form/btn/ok/0 Form/btn/ok/1
ExitPopup: Form/btn/ok/text Form/btn/stay/text Form/btn/retry/text Form/bg/titleBg/title Form/bg/inBg2/message
FailPopup: Form/bg/title-bg/level Form/btn/Retry/text
HavingFunCompletePopup: Form/bg/title-bg/title Form/bg/bg-in2/message Form/btn/ok/text
HavingFunPopup: Form/bg/title-bg/title Form/bg/bg-in2/message Form/btn/notreally/text Form/btn/loveit/text
MainScene: Form/btn/Play/Button/level
MenuPopup: Form/bottom/consent/label
MoreBubblesPopup: Form/bg/bg-in3/message Form/bg/title-bg/text
ReadyPopup: Form/BtnPlay/text Form/Info/scoreText
RewardPopup: Form/btn/ok/text Form/bg/title-bg/level
SettingOverlay: Form/top/right
SpecialQuestPopup: Form/Valid/title-bg/title Form/Valid/bg-in3/nonReceive/message Form/Valid/btn/ok/text Form/Valid/btn/get/text Form/Invalid/title-bg/title Form/Invalid/bg-in3/message Form/Invalid/btn/ok/text Form/Valid/bg-in2/0 Form/Valid/bg-in2/1 Form/Valid/bg-in2/2
SpecialQuestSubPopup: Form/btn/get/text Form/title
StorePopup: Form/bg/title-bg/text
TutorialPopup: Form/full/btn/ok/text";

	/// <summary>Buttons beyond the handlers' OnClick* methods ("path=message"; a bare name is a handler field
	/// or a child of Form/btn), and OnClick* methods wired otherwise ("-message").</summary>
	static readonly string Buttons = @"
MainScene: Form/btn/Play/Button=OnClickPlay Form/btn/GetCoin=OnGetCoin
ReadyPopup: Form/BtnPlay=OnClickPlay addBubble/MoveUp=OnClickMoveUp addBubble/MoveDown=OnClickMoveDown tutorial/CloseTutorial=OnClickCloseTutorial
SettingOverlay: menu=OpenAnimation bigclose=OpenAnimation Form/side/facebook=RightSideOpenAnimation Form/side/gamecenter=RightSideOpenAnimation bigRightSideClose=RightSideBtnCloseAnimation googleSignIn=OnClickSignIn googleSignOut=OnClickSignOut googleAchievement=OnClickAchieve googleLeaderboard=OnClickLeader facebookConnect=OnClickFacebookLogIn facebookDisConnect=OnClickFacebookLogOut Form/top/right/SpecialPack=OnClickSpecialPack Form/top/right/Eventhunting=OnClickEventhunting Form/top/right/LevelClear=OnClickLevelClear Form/top/right/StarChange=OnClickStarChange
CoinRoulettePopup: Form/btn/VideoAd=OnClickVideoAd
GooglePlayPopup: achievement=OnClickAchieve leaderboard=OnClickLeader
DailyPopup: Form/btn/ok=OnClosePopup
FacebookResultPopup: Form/btn/ok=OnClosePopup
UpdatePopup: Form/btn/Close=Close
TutorialPopup: Form/full/btn/ok=Close2 Form/small/smallBtn=Close
DailyRewardPopup: -OnClickItem
StorePopup: -OnClickCoin";

	static string[] Table(string table, string entry)
	{
		var line = table.Split('\n').FirstOrDefault(l => l.StartsWith(entry + ":"));
		return line == null ? new string[0] : line.Substring(entry.Length + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>Pooled items (BMPool, Resources prefab name → component) and widgets (Widget.Create).</summary>
	public static readonly string[] PoolItems = {
		"Level=LevelHandler", "RemainPlusMinus=RemainPlusMinusHandler", "LightningFull=LightningFullHandler", "Rocket=RocketHandler",
		"BurningBig=BurningBigHandler", "BubbleComboScore=BubbleComboScoreHandler", "GuideArea=GuideArea", "IceCracker=IceCrackerHandler",
		"WoodCrash=WoodCrashHandler", "IceShine=IceShineHandler", "PaintMatchEffect=PaintMatchEffectHandler", "MatchAnimation=MatchAnimationHandler",
		"PlusMinus=PlusMinusHandler", "BubbleScore=BubbleScoreHandler", "Lightning=LightningHandler", "BurningSmall=BurningSmallHandler",
		"KillWolf=KillWolfHandler", "DropAnimation=BMRecycler", "PaintChange=PaintChangeHandler", "LandingBaby=LandingBabyHandler",
		"BubbleHandler=BubbleHandler", "MissionIconHandler=MissionIconHandler", "DefaultBoardHandler=DefaultBoardHandler" };

	static bool s_registered;

	/// <summary>Registers the scene builders, the prefabs and the assets the code loads by name.</summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("Loading", BuildLoading);
		EngineHost.RegisterScene("Play", BuildPlay);
		// The store this build ships to (the platform object's storeType in the scene): setting GAME_STORE.
		PriveLio.PlatformContext.BuildStore = Enum.Parse<PriveLio.PlatformContext.StoreType>(Environment.GetEnvironmentVariable("GAME_STORE") ?? "GoogleStore", true);
		if (s_registered) return; // prefabs are templates outside every scene: made once per process
		s_registered = true;
		PackageCount = CountPackages();
		foreach (var p in PoolItems)
		{
			var kv = p.Split('=');
			var go = Prefab(kv[0], FindType(kv[1]));
			if (kv[0] == "Level") // the level marker's button targets itself
				MakeButton(go, go, "OnClick_Self");
		}
		RegisterConsent();
		var block = Prefab("messageBlock", typeof(MessageBlock));
		EngineHost.RegisterAsset("SystemFont", new Font());
	}

	/// <summary>Loads the first scene, as the player does at launch.</summary>
	public static void Boot() => EngineHost.LoadScene("Loading");

	/// <summary>The automation server object (it keeps itself across scene loads).</summary>
	public static GameObject CreateServer()
	{
		var go = new GameObject("AppiumServer");
		go.AddComponent<ZENTANIX.Server>();
		return go;
	}

	// The most packages of any data set (one world-map theme and cloud pair each).
	static int CountPackages()
	{
		try
		{
			var dir = System.IO.Path.Combine(Application.dataPath, "Data", "text");
			return Math.Max(1, Directory.GetDirectories(dir).Select(d => System.IO.Path.Combine(d, "packages.txt")).Where(File.Exists)
				.Select(f => Regex.Matches(File.ReadAllText(f), "\"name\"").Count).DefaultIfEmpty(2).Max());
		}
		catch (Exception) { return 2; }
	}

	// ---- Loading ----

	public static void BuildLoading()
	{
		var camGo = new GameObject("cam");
		camGo.tag = "MainCamera";
		Cam(camGo, 0f);
		camGo.transform.position = new Vector3(0f, 0f, -10f);

		var bg = new GameObject("LoadingHandler");
		bg.SetActive(false);
		var mr = bg.AddComponent<MeshRenderer>();
		mr.sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { mainTexture = new Texture2D(720, 1280) };
		var handler = bg.AddComponent<LoadingHandler>();
		handler.cam = camGo.GetComponent<tk2dCamera>();
		handler.progress = (tk2dProgress)Add(Child(bg.transform, "progress"), typeof(tk2dProgress));
		handler.progressText = (TMPro.TextMeshPro)Add(Child(bg.transform, "progressText"), typeof(TMPro.TextMeshPro));
		bg.SetActive(true);
	}

	static Camera Cam(GameObject go, float depth)
	{
		var cam = (Camera)Add(go, typeof(Camera));
		cam.orthographic = true;
		cam.orthographicSize = ViewSize;
		cam.depth = depth;
		Add(go, typeof(tk2dCamera));
		return cam;
	}

	// ---- consent (Resources prefabs "EventSystem", "BMConsent", the screens, the settings asset) ----

	static void RegisterConsent()
	{
		Prefab("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		Prefab("BMConsent", typeof(Canvas), typeof(CanvasScaler), typeof(BMConsent));
		var setting = ScriptableObject.CreateInstance<BMConsentSetting>();
		setting.companyDisplayName = Application.companyName;
		setting.termsOfServiceURL = "https://example.com/terms";
		setting.privacyPolicyURL = "https://example.com/privacy";
		setting.advertisingPartnersURL = "https://example.com/partners";
		setting.emailAddressForCRM = "support@example.com";
		setting.name = Application.companyName;
		EngineHost.RegisterAsset(Application.companyName, setting);
		foreach (var o in new[] { "Portrait", "PortraitUpsideDown", "LandscapeLeft", "LandscapeRight" })
		{
			ConsentScreen("ConsentEU_" + o, typeof(ConsentEU));
			ConsentScreen("ConsentKR_" + o, typeof(ConsentKR));
		}
		ConsentScreen("ConsentWorld", typeof(ConsentWorld));
		ConsentScreen("ConsentTargetingAds", typeof(ConsentTargetingAds));
	}

	// A consent screen: its toggles call OnValueChange<Field>/OnClick<Field>, each other OnClick* method has a
	// UGUI Button named after it (e.g. "StartPlayingButton"), wired as the scene's persistent listeners.
	static void ConsentScreen(string name, Type type)
	{
		var go = EngineHost.MakePrefab(name);
		go.SetActive(false); // shown by Show()
		var screen = Add(go, type);
		Fill(screen, null);
		var used = new System.Collections.Generic.HashSet<string>();
		foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
			.Where(f => f.FieldType == typeof(Toggle)))
		{
			var cap = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
			var m = new[] { "OnValueChange" + cap, "OnClick" + cap }.FirstOrDefault(n => type.GetMethod(n) != null);
			if (m == null) continue;
			used.Add(m);
			Wire(((Component)f.GetValue(screen)).gameObject, go, m);
		}
		foreach (var m in type.GetMethods().Where(x => x.DeclaringType == type && x.Name.StartsWith("OnClick") && !used.Contains(x.Name)).Select(x => x.Name))
		{
			var b = Child(go.transform, m.Substring(7), typeof(RectTransform), typeof(Image), typeof(Button));
			Wire(b, go, m);
		}
	}

	static void Wire(GameObject control, GameObject target, string method)
	{
		var call = control.AddComponent<PersistentCall>();
		call.target = target;
		call.method = method;
	}

	// ---- Play ----

	public static void BuildPlay()
	{
		// Roots are built inactive, then activated singletons first (Director.Awake uses LevelSetRoot and tk2dUIManager).
		var levelSets = Root("LevelSetRoot");
		var lsr = levelSets.AddComponent<LevelSetRoot>();
		lsr.IsABTesting = false; // one data set: "MASTER"
		typeof(LevelSetRoot).GetField("LevelSets", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(lsr, new[] { new LevelSetInfo { name = "MASTER", portion = 100 } });

		var ui = Root("tk2dUIManager");
		ui.AddComponent<tk2dUIManager>();

		var main = Root("MainCamera");
		main.tag = "MainCamera";
		Cam(main, -1f);
		main.transform.position = new Vector3(-1000f, 0f, -10f);

		var director = Root("Director");
		director.AddComponent<Director>();
		director.AddComponent<TextMeshEx>();

		var platform = new[] { "DWATTHelper", "FlurryHelper", "FirebaseAnalyticsHelper", "AppsFlyerManager", "PlaytomicLeaderboard", "CrossPromotionManagerV2" }
			.Select(n => { var go = Root(n); Fill(go.AddComponent(FindType(n)), null); return go; }).ToArray();
		var cp = platform.Last();
		cp.transform.position = new Vector3(-2000f, 0f, 0f);
		var cpm = cp.GetComponent<CrossPromotionManagerV2>(); // the MAIN frame shows (and reports its impression) with its button; the lineup row lies in the canvas
		cpm.frame_main_object.transform.SetParent(cpm.cpBtn_main_object.transform, false);
		cpm.content.transform.SetParent(cpm.canvas.transform, false);
		foreach (var c in cp.GetComponentsInChildren<Camera>(true)) { c.depth = -2f; c.enabled = false; }

		int x = 0;
		var gameScene = Root("GameScene");
		foreach (var n in Scenes) BuildEntry(gameScene, n, 0f, ++x);
		var overlay = Root("UIOverlay");
		foreach (var n in Overlays) BuildEntry(overlay, n, 1f, ++x);
		var popup = Root("PopupWnd");
		foreach (var n in Popups) BuildEntry(popup, n, 2f, ++x);

		foreach (var go in new[] { levelSets, ui, main, director }.Concat(platform).Concat(new[] { gameScene, overlay, popup }))
			go.SetActive(true);
	}

	static GameObject Root(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>One scene, popup or overlay: handler, "cam", "curtain", the found paths, the buttons, then every other reference.</summary>
	public static GameObject BuildEntry(GameObject root, string name, float depth, int index)
	{
		var go = Child(root.transform, name);
		go.transform.position = new Vector3(name == "PlayScene" ? 0f : index * 20f, 0f, 0f); // PuzzleCtrl's walls and paths are world x about 0
		var e = new Entry { root = go, aboveBoard = name == "EditScene" };
		e.cam = Child(go.transform, "cam");
		Cam(e.cam, depth);
		e.cam.transform.localPosition = new Vector3(0f, 0f, -10f);
		e.curtain = Curtain(go.transform, "curtain");
		Path(go.transform, "Form");

		var handlerType = FindType(name + "Handler");
		var handler = (MonoBehaviour)Add(go, handlerType);
		foreach (var p in Table(Paths, name))
			foreach (var path in p.Contains("{7}") ? Enumerable.Range(0, 7).Select(i => p.Replace("{7}", i.ToString())) : new[] { p })
				Add(Path(go.transform, path), typeof(TMPro.TextMeshPro));

		var specs = Table(Buttons, name);
		var wired = new System.Collections.Generic.HashSet<string>(specs.Where(s => s.StartsWith("-")).Select(s => s.Substring(1)));
		foreach (var s in specs.Where(s => !s.StartsWith("-")))
		{
			var kv = s.Split('=');
			EntryButton(e, handler, kv[1], kv[0]);
			wired.Add(kv[1]);
		}
		foreach (var m in ClickMessages(handlerType).Where(m => !wired.Contains(m)))
			EntryButton(e, handler, m);

		Specifics(e, handler);
		Fill(handler, e);
		foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true))
			if (c != handler && IsOwn(c.GetType()) && !(c is PersistentCall)) Fill(c, e);
		After(e, handler);
		return go;
	}

	// Before the generic fill: references the code needs laid out in a particular way.
	static void Specifics(Entry e, MonoBehaviour handler)
	{
		var t = e.root.transform;
		switch (handler)
		{
			case TutorialPopupHandler tutorial:
				var anim = e.root.AddComponent<PopupAnimation>();
				anim.Cam = e.cam.GetComponent<Camera>();
				anim.Target = t.Find("Form").gameObject;
				tutorial.popupAnimation = anim;
				tutorial.full = t.Find("Form/full").gameObject;
				tutorial.small = t.Find("Form/small").gameObject;
				tutorial.smallBtnBoxCollider = t.Find("Form/small/smallBtn").GetComponent<BoxCollider>();
				break;
			case CoinRoulettePopupHandler roulette: // the code shows its video button while no spin is paid
				roulette.showAdsBtn = t.Find("Form/btn/VideoAd").gameObject;
				break;
			case MenuPopupHandler menu: // the notice and achievement buttons are the sprites the code hides and shows
				menu.notice = (tk2dSprite)Add(t.Find("Form/btn/SettingNotice").gameObject, typeof(tk2dSprite));
				menu.gamecenter = (tk2dSprite)Add(t.Find("Form/btn/Achievement").gameObject, typeof(tk2dSprite));
				break;
			case StorePopupHandler store:
				var contents = Path(t, "Form/ScrollAreaYAxis/Contents").transform;
				var items = new[] { "Contents/coin35=bunnycoin35", "Contents/coin390=bunnycoin390", "Contents/coin810=bunnycoin810", "Contents/coin1800=bunnycoin810",
					"hotItem=bunnycoin190", "bestItem=bunnycoin810" }.Select(s =>
				{
					var kv = s.Split('=');
					var item = Path(t, "Form/ScrollAreaYAxis/" + kv[0]).AddComponent<StoreItem>();
					item.iap = kv[1];
					Add(Path(item.transform, "buy/text"), typeof(TMPro.TextMeshPro));
					Add(Path(item.transform, "FirstPurchase/Description"), typeof(TMPro.TextMeshPro));
					item.firstPurchase = item.transform.Find("FirstPurchase").gameObject;
					MakeButton(item.transform.Find("buy").gameObject, e.root, "OnClickCoin", NextSlot(e));
					return item;
				}).ToArray();
				Add(Path(t, "Form/ScrollAreaYAxis/hotItem/Count"), typeof(TMPro.TextMeshPro));
				typeof(StorePopupHandler).GetField("storeItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
					.SetValue(store, items);
				break;
			case PlaySceneHandler play:
				// The board's touch area (PuzzleCtrl raycasts for the tag), behind the buttons.
				var area = Child(t, "PlayTouchArea", typeof(BoxCollider));
				area.tag = "_PlayTouchArea";
				area.transform.localPosition = new Vector3(0f, 0f, 1f);
				area.GetComponent<BoxCollider>().size = new Vector3(7.2f, 12.8f, 0.2f);
				// The board's background sprite (6.4 x 9.6 units of art) stretches to cover the screen.
				var bgSprite = (tk2dSprite)Add(Child(t, "bg"), typeof(tk2dSprite));
				bgSprite.GetComponent<Renderer>().bounds = new Bounds(bgSprite.transform.position, new Vector3(6.4f, 9.6f, 0f));
				bgSprite.gameObject.AddComponent<tk2dStretch>().cam = e.cam.GetComponent<tk2dCamera>(); // tk2d-named: not filled
				break;
			case MainSceneHandler:
				// The title: a textured background fitted to the screen, a baby that drops in and bobs, a turning
				// shine, and a floating play button with a pulsing ring that darkens while held.
				var bg = Child(t, "bg", typeof(MeshRenderer), typeof(BGStretch));
				bg.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { mainTexture = new Texture2D(1024, 1536) };
				Path(t, "Form/baby").AddComponent<BabyUpAndDown>();
				Path(t, "Form/shine").AddComponent<AnimateShine>();
				Path(t, "Form/btn/Play").AddComponent<AnimateUpDown>();
				Add(Path(t, "Form/btn/Play/Button/ring"), typeof(tk2dSprite)).gameObject.AddComponent<AnimateFadeScale>();
				var tint = t.Find("Form/btn/Play/Button").gameObject.AddComponent<ColorButton>();
				(tint.button = tint.gameObject.AddComponent<tk2dButton>()).viewCamera = e.cam.GetComponent<Camera>();
				tint.targetObject = Add(Path(tint.transform, "bg"), typeof(tk2dSprite)).gameObject;
				tint.downColor = Color.gray;
				tint.upColorOriginal = true;
				break;
			case SettingOverlayHandler setting:
				// Button feel: the tray button jellies. The tray's items (bgm, sfx, notice, feedback, exit) rest hidden
				// behind it and slide out in front of the overlay's other buttons; the panels' sign-in buttons rest hidden.
				setting.menu.gameObject.AddComponent<JellyButtonTween>().uiItem = setting.menu.GetComponent<tk2dUIItem>();
				setting.menu.transform.localPosition += new Vector3(0f, 0f, -1f);
				setting.items = new[] { "SettingBgm", "SettingSfx", "SettingNotice", "FeedBack", "Exit" }.Select(n => t.Find("Form/btn/" + n).gameObject).ToArray();
				foreach (var item in setting.items) item.transform.localPosition = setting.menu.transform.localPosition + new Vector3(0f, 0f, 0.5f);
				setting.bigclose.transform.position = NextSlot(e); // off the row the open items slide along
				foreach (var g in setting.items.Concat(new[] { setting.googleSignIn, setting.googleSignOut, setting.googleAchievement, setting.googleLeaderboard, setting.facebookConnect, setting.facebookDisConnect }))
					g.SetActive(false);
				// A UGUI news pager with indicator dots; its pages have a gradient title and a scaling button.
				var view = Child(Child(t, "news", typeof(RectTransform), typeof(Canvas)).transform, "view", typeof(RectTransform), typeof(UnityEngine.UI.ScrollRect));
				((RectTransform)view.transform).sizeDelta = new Vector2(600f, 300f);
				view.GetComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)Child(view.transform, "content", typeof(RectTransform)).transform;
				for (int i = 0; i < 3; i++)
				{
					var page = Child(view.GetComponent<UnityEngine.UI.ScrollRect>().content, "page" + i, typeof(RectTransform));
					((RectTransform)page.transform).sizeDelta = new Vector2(600f, 300f);
					Child(page.transform, "title", typeof(RectTransform), typeof(CanvasRenderer), typeof(Text), typeof(SeltaVex.Gradient));
					var b = Child(page.transform, "button", typeof(RectTransform), typeof(Image), typeof(UnityEngine.EventSystems.EventTrigger));
					typeof(UButton).GetField("et", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(b.AddComponent<UButtonScale>(), b.GetComponent<UnityEngine.EventSystems.EventTrigger>());
				}
				view.AddComponent<UScrollPage>().useIndicator = true;
				break;
		}
	}

	// After the generic fill: values inside vendor components and layout the code reads.
	static void After(Entry e, MonoBehaviour handler)
	{
		switch (handler)
		{
			case DailyRewardPopupHandler daily:
				foreach (var cell in daily.dailyCells) MakeButton(cell.gameObject, e.root, "OnClickItem", NextSlot(e));
				break;
			case ContinuePopupHandler cont: // the countdown ring: a radial fill shader's _Angle
				cont.progress.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/RadialFill"));
				break;
			case PlaySceneHandler ps:
				// The board hangs from the top; the shooter board (current, next, swap path) rides the shooter,
				// which DoDataExchange puts 14 rows lower; drops fall below it; item slots line the bottom.
				var pz = ps.puzzleCtrl;
				UnityEngine.Object.DestroyImmediate(pz.playCurtain);
				pz.playCurtain = e.curtain; // input waits while a popup covers the scene
				ps.board.transform.localPosition = new Vector3(0f, 4.6f, 0f);
				pz.grid.transform.SetParent(ps.board.transform, false);
				pz.shooterBoard.transform.SetParent(ps.shooter.transform, false);
				foreach (var (go, at) in new[] { (pz.currentPosition, Vector3.zero), (pz.nextPosition, new Vector3(-1.4f, -0.5f, 0f)), (pz.changePathPosition, new Vector3(-0.7f, -0.9f, 0f)), (pz.shooterObj, Vector3.zero) })
				{ go.transform.SetParent(pz.shooterBoard.transform, false); go.transform.localPosition = at; }
				foreach (var dot in pz.directions) Add(dot, typeof(tk2dSprite)); // the aim guide's dots
				pz.dropPosition.transform.localPosition = new Vector3(0f, -6f, 0f);
				for (int i = 0; i < ps.itemNone.Length; i++) ps.itemNone[i].transform.localPosition = new Vector3(0.9f + 1.2f * i, -5.6f, 0f);
				break;
			case EditSceneHandler edit:
				// The package and level the editor opens on, as the scene file holds them; the board hangs from the top.
				edit.conditions.packageName = "episode1";
				edit.conditions.levelIndex = 1;
				edit.editCtrl.board.transform.localPosition = new Vector3(0f, 4.6f, 0f);
				break;
			case LevelSceneHandler level:
				var f = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				var themes = (WorldMapTheme[])typeof(LevelSceneHandler).GetField("themeObjs", f).GetValue(level);
				GameObject content = null;
				foreach (var name in new[] { "scroll", "scroll2" })
				{
					var area = (tk2dUIScrollableArea)typeof(LevelSceneHandler).GetField(name, f).GetValue(level);
					area.contentContainer = Child(area.transform, "content");
					area.ContentLength = Math.Max(1, themes.Length) * 40f;
					area.VisibleAreaLength = ViewSize * 2f;
					if (name == "scroll") { area.sendMessageTarget = e.root; area.SendMessageOnScrollMethodName = "OnScroll"; content = area.contentContainer; }
				}
				for (int i = 0; i < themes.Length; i++)
				{
					themes[i].transform.SetParent(content.transform, false);
					themes[i].transform.localPosition = new Vector3(0f, i * 40f, 0f);
					themes[i].top.transform.localPosition = new Vector3(0f, 40f, 0f);
					themes[i].path.points = new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 10f, 0f), new Vector3(0f, 20f, 0f), new Vector3(0f, 30f, 0f) };
				}
				// The gate opens where the bunny arrives; footprints dot the first path (built in the editor) and a bird walks it.
				level.arriveAnimation.transform.SetParent(level.bunny.transform, false);
				var deco = themes[0].path.gameObject.AddComponent<SplineDecorator>();
				deco.spline = themes[0].path;
				deco.frequency = 8;
				deco.items = new[] { Add(EngineHost.MakePrefab("footprint"), typeof(tk2dSprite)).transform };
				deco.Build();
				var walker = Child(themes[0].transform, "bird", typeof(tk2dSprite), typeof(SplineWalker)).GetComponent<SplineWalker>();
				walker.spline = themes[0].path;
				walker.duration = 10f;
				walker.mode = SplineWalkerMode.PingPong;
				break;
		}
	}
}
