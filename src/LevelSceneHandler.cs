/*
 * Drives the world-map scene where the player picks a level. On entry it resolves the current
 * package and level and builds a ThemeItem for every package the first time. It unlocks any
 * episode whose star requirement is now met, then runs CoUpdateLevel, which places the bunny,
 * plays reward and cloud-reveal animations, queues popups, and finally scrolls to or walks the
 * character. Scroll events mirror the value to a second area, swap three background sprites and,
 * when the visible theme changes, fill the level buttons of that theme and its neighbours. The
 * flags isFirstSession, isMoveToCharacter and isReadyPopup are shared across these coroutines and
 * callbacks, and OnEnterScene sets the last two from its parameter array.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using System;
using Holoville.HOTween;
using System.Collections.Generic;
using Holoville.HOTween.Plugins;
using System.Linq;

public class LevelSceneHandler : MonoBehaviour, IGameScene
{
	#region implement IHandlerBase

	public void DoDataExchange()
	{
	}
	#endregion
	[SerializeField] Camera cam;					
	[SerializeField] GameObject curtain;			
	/// <summary>
	/// Indexed by package index in MakeThemeItems and compared with viewThemeIndex in OnScroll, so
	/// the array order must match package order.
	/// </summary>
	[SerializeField] WorldMapTheme[] themeObjs;		
														
	/// <summary>
	/// Shown while reward, cloud and walk animations run; OnEscape ignores the back key while it is
	/// active.
	/// </summary>
	public GameObject levelCurtain;					
	/// <summary>
	/// Both cloud arrays are indexed by package index in CoUpdateLevel, so each needs an entry for
	/// every package.
	/// </summary>
	public GameObject[] leftClouds;					
	public GameObject[] rightClouds;				
	/// <summary>
	/// Three slots holding the previous, current and next background, filled by SetBG.
	/// </summary>
	public tk2dSprite[] bgSprites;					
	public GameObject bunny;						
	public ArriveAnimation arriveAnimation;			
													
	/// <summary>
	/// Its Value runs from 0 at the top of the map to 1 at the end of the scrollable range.
	/// </summary>
	public tk2dUIScrollableArea scroll;				
													
													
													
	/// <summary>
	/// Follows scroll's value on every OnScroll.
	/// </summary>
	public tk2dUIScrollableArea scroll2;			
													
													
													
													
													
	/// <summary>
	/// Binds one package's data to its WorldMapTheme scene object and the pooled LevelHandler
	/// buttons drawn on it.
	/// </summary>
	class ThemeItem
	{
		public Data.Package theme;						
		public WorldMapTheme root;						
		public BezierSpline path;						
		public List<LevelHandler> levelItems = new List<LevelHandler>();	
																			
		public ThemeItem() { }

		/// <summary>
		/// Init runs before path and levelPositions are read, which is why those asserts come after
		/// it.
		/// </summary>
		public void Setup (WorldMapTheme themeRoot, Data.Package theme, int starCount)
		{
			PriveLio.Diagnostics.Debugger.Assert(theme != null);
			PriveLio.Diagnostics.Debugger.Assert(themeRoot != null);

			themeRoot.index = theme.index;

			this.theme = theme;
			root = themeRoot;
			path = themeRoot.path;

			root.Init();

			PriveLio.Diagnostics.Debugger.Assert(path != null);
			PriveLio.Diagnostics.Debugger.Assert(root.levelPositions.Length != 0);

			// The first package has no predecessor, so its lock state is left as saved. Any other
			// package opens only when the previous one is cleared and the star total reaches
			// unLockStarCount.
			var prevPackage = PackageInfo.PrevPackage(theme);
			if (prevPackage != null) {
				if (prevPackage.record.isClear && theme.unLockStarCount <= starCount) {
					theme.record.locked = false;
					theme.SaveContext();

					theme.levels[0].record.locked = false;
					theme.levels[0].SaveContext();
				}
			}
		}

		/// <summary>
		/// Pulls buttons from the pool only when the list is shorter than the level count, so
		/// repeat calls reuse existing buttons. splinePos spreads levels evenly from 0 to 1: with 5
		/// levels the unit is 0.25, giving 0, 0.25, 0.5, 0.75 and 1.
		/// </summary>
		public void Update ()
		{
			var numLevels = theme.levels.Length;
			float splineUnit = (1f / (numLevels - 1));
			
			for (int i = 0; i < theme.levels.Length; ++i) {
				if (i >= levelItems.Count) {
					var levelObj = BMPool.GetItem<LevelHandler>("Level", root.transform);
					levelItems.Add(levelObj);
				}

				levelItems[i].splinePos = splineUnit * i;
				// levelPositions needs an entry for each level of the package.
				levelItems[i].transform.localPosition = root.levelPositions[i];
				levelItems[i].SetData(theme.index, theme, theme.levels[i]);
			}
		}

		/// <summary>
		/// Clearing the list makes the next Update fetch fresh buttons from the pool.
		/// </summary>
		public void Abandon ()
		{
			for (int i = 0, count = levelItems.Count; i < count; ++i) {
				BMPool.Abandon(levelItems[i].gameObject);
			}
			levelItems.Clear();
		}
	};
	/// <summary>
	/// Keyed by package index.
	/// </summary>
	Dictionary<int, ThemeItem> themeItems = new Dictionary<int, ThemeItem>();		
	/// <summary>
	/// Stays true until CoSetCharacter's first pass, so OnScroll ignores scroll changes while the
	/// scene is still positioning itself.
	/// </summary>
	bool isFirstSession = true;														
	int viewThemeIndex = 0;															
	/// <summary>
	/// Background segment last applied by SetBG; an unchanged index makes SetBG return early.
	/// </summary>
	int viewBgIndex = 0;															
	/// <summary>
	/// Taken from param[0]. When true, the bunny starts on the last cleared level and walks to the
	/// next one.
	/// </summary>
	bool isMoveToCharacter = false;													
	/// <summary>
	/// Taken from param[1]. When true, the bunny's arrival opens the ready popup for the level it
	/// reached.
	/// </summary>
	bool isReadyPopup = false;														
	int starCount = 0;																

	/// <summary>
	/// Package indices whose level buttons are currently populated.
	/// </summary>
	List<int> viewThemeIndexs = new List<int>();									
	/// <summary>
	/// Cumulative Y boundaries of background segments, built once by SetBG.
	/// </summary>
	List<float> bgPosY = new List<float>();
	/// <summary>
	/// The window is viewThemeIndex ±1, clamped to the package range: with 5 packages, index 0
	/// gives {0,1} and index 4 gives {3,4}. Themes outside the window are abandoned at once. The
	/// theme just left (prevViewThemeIndex) waits one frame, so it stays drawn while the new window
	/// fills. Passing -1 means no theme is delayed.
	/// </summary>
	IEnumerator CoUpdateThemeItems(int prevViewThemeIndex)
	{
		List<int> requestSession = new List<int>();
		for (int i = Mathf.Max(viewThemeIndex - 1, 0), requestMax = Mathf.Min(viewThemeIndex + 1, DataContainer<Data.Root>.Data.packages.Length - 1); i <= requestMax; ++i) {
			requestSession.Add(i);
		}

		int abandonViewThemeIndex = -1;

		for (int i = 0; i < viewThemeIndexs.Count; ++i) {
			if (requestSession.Contains(viewThemeIndexs[i]) == false) {
				if (viewThemeIndexs[i] == prevViewThemeIndex) {
					abandonViewThemeIndex = viewThemeIndexs[i];
				}
				else {
					themeItems[viewThemeIndexs[i]].Abandon();
					viewThemeIndexs.Remove(viewThemeIndexs[i]);
					// Remove shifts the next entry into slot i, so the index steps back to check
					// it.
					i--;
				}
			}
		}

		yield return null;

		if (abandonViewThemeIndex > -1) {
			themeItems[abandonViewThemeIndex].Abandon();
			viewThemeIndexs.Remove(abandonViewThemeIndex);
		}

		for (int i = 0, count = requestSession.Count; i < count; ++i) {
			themeItems[requestSession[i]].Update();

			if (viewThemeIndexs.Contains(requestSession[i]) == false) {
				viewThemeIndexs.Add(requestSession[i]);
			}
		}

		// Looks items up by key 0..count-1, so this relies on package indices running contiguously
		// from 0.
		for (int i = 0, count = themeItems.Count; i < count; ++i) {
			themeItems[i].root.gameObject.SetActive(viewThemeIndexs.Contains(i));
		}

		yield return null;
	}

	float prevScrollValue = 0f;		
	/// <summary>
	/// After the first session, and only when the value has changed, it refreshes the background
	/// and takes the first theme that reports being in view at the content's y. A new coroutine
	/// starts only when that theme differs from the current one.
	/// </summary>
	void OnScroll()
	{
		scroll2.Value = scroll.Value;

		if (isFirstSession == false && prevScrollValue != scroll.Value) {
			SetBG();

			for (int i = 0, count = themeObjs.Length; i < count; ++i) {
				if (themeObjs[i].IsViewTheme(scroll.contentContainer.transform.localPosition.y)) {
					if (viewThemeIndex == i) {
						break;
					}
					else {
						var prevViewThemeIndex = viewThemeIndex;
						viewThemeIndex = i;
						StartCoroutine(CoUpdateThemeItems(prevViewThemeIndex));
						break;
					}
				}
			}

			prevScrollValue = scroll.Value;
		}
	}

	/// <summary>
	/// Returns the unlocked package with the highest array position, or null when every package is
	/// locked.
	/// </summary>
	Data.Package GetPlayedPackage()
	{
		Data.Package returns = null;
		for (int i = 0, count = DataContainer<Data.Root>.Data.packages.Length; i < count; ++i)
		{
			if (DataContainer<Data.Root>.Data.packages[i].record.locked == false)
			{
				returns = DataContainer<Data.Root>.Data.packages[i];
			}
		}

		return returns;
	}

	/// <summary>
	/// If the first level of the played package is not cleared, it falls back to the previous
	/// package, and returns null for package 0. The level is the end of the leading run of cleared
	/// levels: cleared flags [T,T,F,…] give level 1. The level is null when level 0 is not cleared.
	/// </summary>
	Dictionary<string, object> LastClearLevel ()		
	{
		Dictionary<string, object> returns = new Dictionary<string, object>();

		Data.Package package = GetPlayedPackage();	
		Data.Level level = null;					

		if (package.levels[0].record.isClear == false) {
			if(package.index == 0) {
				return null;
			}
			package = DataContainer<Data.Root>.Data.packages[package.index-1];
		}

		for (int i = 0, count = package.levels.Length; i < count; ++i) {
			if (package.levels[i].record.isClear == false) {
				break;
			}
			level = package.levels[i];
		}
		
		returns.Add("package", package);
		returns.Add("level", level);

		return returns;
	}

	/// <summary>
	/// Returns the level just before the first locked one: locked flags [F,F,T] give level 1.
	/// </summary>
	Dictionary<string, object> LastLockedLevel ()		
	{
		Dictionary<string, object> returns = new Dictionary<string, object>();

		var package = GetPlayedPackage();	
		Data.Level level = null;			

		for (int i = 0, count = package.levels.Length; i < count; ++i) {
			if (package.levels[i].record.locked == true) {
				break;
			}
			level = package.levels[i];
		}

		returns.Add("package", package);
		returns.Add("level", level);

		return returns;
	}

	/// <summary>
	/// Places the bunny at the theme root plus the level's slot offset, moved 10 units toward the
	/// camera along -z so it draws in front. When walking, it starts on the last cleared level;
	/// otherwise it sits on the last unlocked one.
	/// </summary>
	void SetBunnyPosition ()		
	{
		if (isMoveToCharacter)
		{
			var lastClearInfo = LastClearLevel();
			var package = (Data.Package)lastClearInfo["package"];
			var level = (Data.Level)lastClearInfo["level"];

			bunny.transform.localPosition
				= themeItems[package.index].root.transform.localPosition
				+ themeItems[package.index].root.levelPositions[level.num]
				+ Vector3.back * 10f;
		}
		else
		{
			var lastLockedInfo = LastLockedLevel();
			var package = (Data.Package)lastLockedInfo["package"];
			var level = (Data.Level)lastLockedInfo["level"];

			bunny.transform.localPosition
				= themeItems[package.index].root.transform.localPosition
				+ themeItems[package.index].root.levelPositions[level.num]
				+ Vector3.back * 10f;
		}
	}

	/// <summary>
	/// Scans from package 1. A locked package whose predecessor is unlocked opens when that
	/// predecessor is cleared and the stars suffice, and the change is saved and synced. Unlocking
	/// package i lets package i+1 qualify in the same pass. Returns the highest index opened, or
	/// -1.
	/// </summary>
	int GetUnLockEpisodeIndex ()
	{
		int unLockEpisodeIndex = -1;

		for (int i = 1; i < DataContainer<Data.Root>.Data.packages.Length; ++i) {	
			if (DataContainer<Data.Root>.Data.packages[i].record.locked == true)	
			{
				var prevPackage = DataContainer<Data.Root>.Data.packages[i - 1];	

				// A locked predecessor means no later package can qualify, so the scan ends here.
				if (prevPackage.record.locked == true) {
					break;
				}

				if (prevPackage != null) {
					if (prevPackage.record.isClear == true && DataContainer<Data.Root>.Data.packages[i].unLockStarCount <= starCount) {
						DataContainer<Data.Root>.Data.packages[i].record.locked = false;
						DataContainer<Data.Root>.Data.packages[i].SaveContext();

						DataContainer<Data.Root>.Data.packages[i].levels[0].record.locked = false;
						DataContainer<Data.Root>.Data.packages[i].levels[0].SaveContext();

						unLockEpisodeIndex = i;
						OnSync(DataContainer<Data.Root>.Data.packages[i]);
					}
				}
			}
		}

		return unLockEpisodeIndex;
	}

	void ShowUpdatePopup ()
	{
	}

	/// <summary>
	/// Clouds over unlocked packages are parted to ±10. Clouds over locked packages and the newly
	/// opened one are closed at 0, so CoCloudAnimation can slide the new one open.
	/// </summary>
	IEnumerator CoUpdateLevel (int unLockEpisodeIndex)
	{
		Debug.Log("dev--开始升级了");
		SetBunnyPosition();

		for (int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; ++i) {
			if (i != unLockEpisodeIndex) {
				if(DataContainer<Data.Root>.Data.packages[i].record.locked == false)
				{
					leftClouds[i].transform.localPosition = new Vector3(-10f, 0f, 0f);
					rightClouds[i].transform.localPosition = new Vector3(10f, 0f, 0f);
				} else {
					leftClouds[i].transform.localPosition = new Vector3(0f, 0f, 0f);
					rightClouds[i].transform.localPosition = new Vector3(0f, 0f, 0f);
				}
			} else {
				leftClouds[i].transform.localPosition = new Vector3(0f, 0f, 0f);
				rightClouds[i].transform.localPosition = new Vector3(0f, 0f, 0f);
			}
		}

		// Waits for the buttons to be populated, because the reward lookup below indexes those
		// button lists.
		yield return StartCoroutine(CoUpdateThemeItems(-1));

		var currentPackage = DataContainer<Data.Root>.Data.currentPackage;
		var rewardLevels = new List<LevelHandler>();

		for (int i = 0; i < currentPackage.levels.Length; ++i) {
			if (currentPackage.levels[i].isRewardAnimation) {
				rewardLevels.Add(themeItems[currentPackage.index].levelItems[i]);
			}
		}

		if (rewardLevels.Count > 0 || unLockEpisodeIndex >= 0) {
			levelCurtain.gameObject.SetActive(true);
		}
		
		for (int i = 0; i < rewardLevels.Count; ++i) {
			// Treasure animations play one after another, and each flag is cleared so a later
			// re-entry does not replay it.
			yield return StartCoroutine(rewardLevels[i].coTresureAnimation(rewardLevels[i].level.boardCondition.rewardCoin));
			rewardLevels[i].level.isRewardAnimation = false;
		}

		if (unLockEpisodeIndex >= 0) {
			yield return StartCoroutine(CoCloudAnimation(unLockEpisodeIndex));
		}

		if (rewardLevels.Count >= 0 || unLockEpisodeIndex >= 0) {
			levelCurtain.gameObject.SetActive(false);
		}

		// Popup priority is the daily popup, then the daily reward, then the level reward; with
		// none of them it goes straight to CoSetCharacter.
		if (BunnyPopAlarm.GetValidDailyDate() >= 0) {
			Scene.QueuePopup("DailyPopup", null, (result) => {
				ShowUpdatePopup();
				StartCoroutine(CoSetCharacter());
			});
		} else if (BunnyPopAlarm.IsExpiredSevenDaysDailyReward() && BunnyPopAlarm.IsDailyRewardChance()) {
			Scene.QueuePopup("DailyRewardPopup", null, (result) => {
				ShowUpdatePopup();
				StartCoroutine(CoSetCharacter());
			});
		} else if (rewardLevels.Count > 0) {
			Scene.QueuePopup("RewardPopup", 
				new object[] { rewardLevels[0].level.boardCondition.rewardCoin, rewardLevels[0].level.levelNumber == 4 }, (close) => {
					ShowUpdatePopup();
					OnCloseRewardPopup(rewardLevels);
				});
		} else {
			ShowUpdatePopup();
			StartCoroutine(CoSetCharacter());
		}
		yield return null;
	}

	/// <summary>
	/// Cloud tweens start before the empty-button check, so the clouds still open when the theme
	/// has no buttons.
	/// </summary>
	IEnumerator CoCloudAnimation (int unLockEpisodeIndex)
	{
		BMSoundHelper.Play("common_unlockepisode");

		HOTween.To(leftClouds[unLockEpisodeIndex].transform, 3.5f, new TweenParms().Prop("localPosition", new Vector3(-10f, 0f, 0f)));
		HOTween.To(rightClouds[unLockEpisodeIndex].transform, 3.5f, new TweenParms().Prop("localPosition", new Vector3(10f, 0f, 0f)));

		Sequence eff = new Sequence();
		if (themeItems[unLockEpisodeIndex].levelItems.Count == 0) {
			yield break;
		}

		// Staggers the button pops across about two seconds: 10 levels start 0.2 s apart. Each
		// button scales to 1.5 over 0.2 s, then back over 0.1 s.
		float time = 2f / DataContainer<Data.Root>.Data.packages[unLockEpisodeIndex].levels.Length;
		
		for (int j = 0; j < DataContainer<Data.Root>.Data.packages[unLockEpisodeIndex].levels.Length; ++j) {
			eff.Insert(time * j, HOTween.To(themeItems[unLockEpisodeIndex].levelItems[j].btnSprite.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
			eff.Insert(time * j + 0.2f, HOTween.To(themeItems[unLockEpisodeIndex].levelItems[j].btnSprite.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one)));
		}

		float delay = 2.3f;
		// Normalises the last button's y, offset by 12, over the scrollable range. For example,
		// y=112 with content 200 and visible 50 gives 100/150 ≈ 0.667.
		float value = Mathf.Abs(scroll.contentContainer.transform.InverseTransformPoint(themeItems[unLockEpisodeIndex].levelItems[themeItems[unLockEpisodeIndex].levelItems.Count - 1].transform.position).y - 12f) /
			(scroll.ContentLength - scroll.VisibleAreaLength);
		eff.Insert(0f, HOTween.To(scroll, delay + 0.5f, new TweenParms().Prop("Value", value)));
		eff.Play();
		yield return new WaitForSeconds(delay + 0.5f);

		// After the reveal, scrolls back to the bunny using the same 7-unit offset as
		// ScrollMoveToCharacter.
		float bunnyScrollValue = Mathf.Abs(bunny.transform.localPosition.y - 7f) / (scroll.ContentLength - scroll.VisibleAreaLength);
		HOTween.To(scroll, 0.5f, new TweenParms().Prop("Value", bunnyScrollValue));
		yield return new WaitForSeconds(0.5f);
	}

	void LoadPromotion ()
	{
		if (SpecialEvent.IsAvailableSpecial()) {
			if (SpecialEvent.IsVaildSpecialPopup(true)) {
				Scene.QueuePopup("SpecialQuestPopup", null, (isOk) => {
				});
			} else if (SpecialEvent.IsRewardExists(SpecialEventTypes.BigSale) || SpecialEvent.IsRewardExists(SpecialEventTypes.Dice)) {
				Scene.QueuePopup("SpecialQuestPopup", null, (isOk) => {
				});
			}
		}
	}

	/// <summary>
	/// The review popup is offered at most once per run, because Director.isShowReviewPopup is set
	/// before queueing. It needs a level above 10 and neither review flag set. Both branches end in
	/// CoSetCharacter.
	/// </summary>
	void OnCloseRewardPopup (List<LevelHandler> rewardLevels)
	{
		if (rewardLevels[0].level.levelNumber > 10 && !Director.isShowReviewPopup && Director.IsValidReviewPopup() && DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReview == false && DataContainer<Data.Root>.Data.tutorialdata.record.isOpendReviewMail == false) {
			Director.isShowReviewPopup = true;

			Scene.QueuePopup("HavingFunPopup", null, (message) => {
				OnCloseHavingFunPopup((string)message);
			});
		} else {
			StartCoroutine(CoSetCharacter());
		}	
	}

	void OnCloseHavingFunPopup (string message)
	{
		// The feedback message is only logged before continuing.
		Debug.Log("dev--显示联系我们--FeedBack=="+message);
		StartCoroutine(CoSetCharacter());
	}

	/// <summary>
	/// Polls at each end of frame until no popup is open. The first pass scrolls to the bunny and
	/// builds the background, then clears isFirstSession so OnScroll starts reacting.
	/// </summary>
	IEnumerator CoSetCharacter ()		
	{
		while (Scene.IsPopupOpen()) {
			yield return new WaitForEndOfFrame();
		}

		if (isFirstSession) {
			ScrollMoveToCharacter();
			SetBG();
			isFirstSession = false;
		}

		if (isMoveToCharacter) {
			ScrollMoveToCharacter();
			MoveCharacter();
		}
	}

	/// <summary>
	/// Levels 0–4 of package 0 keep the map at the top. Otherwise the bunny's y minus 7 is
	/// normalised: y=57 with content 300 and visible 100 gives 50/200 = 0.25.
	/// </summary>
	void ScrollMoveToCharacter ()
	{
		if (DataContainer<Data.Root>.Data.currentPackage.index == 0 && DataContainer<Data.Root>.Data.currentLevel.num >= 0 && DataContainer<Data.Root>.Data.currentLevel.num < 5) {
			scroll.Value = 0f;
			return;
		}

		var value = Mathf.Abs(bunny.transform.localPosition.y - 7f);
		scroll.Value = value / (scroll.ContentLength - scroll.VisibleAreaLength);
	}

	/// <summary>
	/// Does nothing once the last package is cleared. The next level is the following one in the
	/// same package, or the first level of the next package.
	/// </summary>
	void MoveCharacter ()
	{
		if (DataContainer<Data.Root>.Data.packages[DataContainer<Data.Root>.Data.packages.Length - 1].record.isClear) {
			return;
		}

		var levelInfo = LastClearLevel();
		var package = (Data.Package)levelInfo["package"];
		var level = (Data.Level)levelInfo["level"];

		Data.Package nextPackage;
		Data.Level nextLevel;

		if (level.num < package.levels.Length - 1) {
			nextPackage = package;
			nextLevel = package.levels[level.num + 1];
		} else {
			nextPackage = DataContainer<Data.Root>.Data.packages[package.index + 1];
			nextLevel = nextPackage.levels[0];
		}

		var itemCnt = DataContainer<Data.Root>.Data.packages[package.index].levels.Length - 1;
		var tag = DataContainer<Data.Root>.Data.packages[package.index].levels[itemCnt].record.isClear;

		// A locked next package asks for an unlock. On confirm, the package and its first level
		// are saved unlocked, and OnEpisodeUnlock reruns CoUpdateLevel with both flags set.
		if (nextPackage.record.locked) {			
			Scene.QueuePopup("EpisodeUnlockPopup", nextPackage, (isOk) => {
				if ((bool)isOk) {
					nextPackage.record.locked = false;
					nextPackage.SaveContext();

					nextLevel.record.locked = false;
					nextLevel.SaveContext();

					OnEpisodeUnlock(nextPackage);
					OnSync(nextPackage);
				}
			});
		} else {
			// Scrolling stays off and the curtain stays up until the arrival animation's callback
			// restores them.
			scroll.enabled = false;
			levelCurtain.SetActive(true);

			if (package == nextPackage) {
				var curSplinePos = themeItems[package.index].levelItems[level.num].splinePos;
				var nextSplinePos = themeItems[nextPackage.index].levelItems[nextLevel.num].splinePos;
				var pathSet = new Vector3[21];

				// Samples 21 points in 20 equal spline steps between the two levels: from 0.25 to
				// 0.5 each step is 0.0125. Each point gets the same 10-unit pull toward the
				// camera.
				float splinePath = (nextSplinePos - curSplinePos) / 20f;
				for (int i = 0; i <= 20; ++i) {
					pathSet[i] = themeItems[nextPackage.index].path.GetPointByDistance(curSplinePos + i * splinePath) + Vector3.back * 10f;
				}

				Sequence seq = new Sequence();
				var tweenParam = new TweenParms().Prop("position", new PlugVector3Path(pathSet, PathType.Linear)).Ease(EaseType.Linear).OnComplete(() =>
				{
					arriveAnimation.StartAnimation(() =>																					
					{
						levelCurtain.SetActive(false);
						if (isReadyPopup)
						{
							OnClickLevel(nextPackage, nextLevel);
						}

						scroll.enabled = true;
					});
				});
				seq.Insert(0f, HOTween.To(bunny.transform, 1f, tweenParam));
				seq.Play();
			} else {
				// Across packages there is no shared spline, so the bunny tweens in a straight
				// line to the next button's world position.
				Sequence seq = new Sequence();
				var tweenParam = new TweenParms().Prop("position",
					themeItems[nextPackage.index].levelItems[nextLevel.num].transform.position
						+ Vector3.back * 10f).Ease(EaseType.Linear).OnComplete(() =>
					{
						arriveAnimation.StartAnimation(() =>																					
						{
							levelCurtain.SetActive(false);
							if (isReadyPopup)
							{
								OnClickLevel(nextPackage, nextLevel);
							}

							scroll.enabled = true;
						});
					});
				seq.Insert(0f, HOTween.To(bunny.transform, 1f, tweenParam));
				seq.Play();				
			}	
		}
	}

	/// <summary>
	/// Boundaries start at 0 and grow by 36.05 per package, except 29.85 at i%9==7 and 29.87 at
	/// i%9==8, giving 0, 36.05, 72.1, and so on.
	/// </summary>
	void SetBG ()					
	{
		if (bgPosY.Count == 0) {
			float posY = 0f;
			bgPosY.Add(posY);

			for (int i = 0, count = DataContainer<Data.Root>.Data.packages.Length; i < count; ++i) {
				if (i % 9 == 8) {
					posY += (21.9f + 7.97f);	
				} else if (i % 9 == 7) {
					posY += (21.9f + 7.95f);   
				} else {
					posY += 18f + 18f + 0.05f;		
				}
				bgPosY.Add(posY);
			}
		}

		float curY = scroll.contentContainer.transform.localPosition.y;
		int curBgIndex = 0;
		// Starts searching one below the estimate curY/36.05. curY=80 gives an estimate of 2, so
		// the search starts at 1 and finds 72.1 ≤ 80 < 108.15, giving index 2.
		for (int i = Mathf.Max(0, (int)(curY / (18f + 18f + 0.05f)) - 1), count = bgPosY.Count; i < count; ++i) {
			if (bgPosY[i] <= curY && curY < bgPosY[i + 1]) {
				curBgIndex = i;
				break;
			}
		}

		if (viewBgIndex == curBgIndex) {
			return;
		}
			
		viewBgIndex = curBgIndex;

		// The three slots cover segments curBgIndex-1 to curBgIndex+1, and a slot below segment 0
		// is hidden.
		for (int i = 0; i < 3; ++i) {
			if (curBgIndex + i - 1 < 0) {
				bgSprites[i].gameObject.SetActive(false);
			} else {
				bgSprites[i].gameObject.SetActive(true);
				// Sprite names cycle through nine images: segment 9 maps to worldmap01 and segment
				// 10 to worldmap02.
				bgSprites[i].spriteName = "worldmap0" + ((((curBgIndex + i - 1) % 9) + 1));
				bgSprites[i].transform.localPosition = new Vector3(0f, bgPosY[curBgIndex + i - 1] + 18f, -0.1f);
			}
		}
	}

	/// <summary>
	/// Stores the selection as the container's current package and level before queueing the ready
	/// popup.
	/// </summary>
	public void OnClickLevel (Data.Package clickpackage, Data.Level clicklevel)
	{
		DataContainer<Data.Root>.Data.currentPackage = clickpackage;
		DataContainer<Data.Root>.Data.currentLevel = clicklevel;

		ReadyPopup(clicklevel);
	}

	/// <summary>
	/// Sets both flags so the rerun of CoUpdateLevel walks the bunny and then opens the ready
	/// popup.
	/// </summary>
	public void OnEpisodeUnlock (Data.Package package)	
	{
		isReadyPopup = true;
		isMoveToCharacter = true;

		StartCoroutine(CoUpdateLevel(package.index));
	}

	/// <summary>
	/// On isPlay, it reuses the popup's own dictionary: it is cleared, addMoveCount is kept, and
	/// isEdit=false is added before changing to PlayScene. A null result or isPlay=false leaves the
	/// scene as is.
	/// </summary>
	void ReadyPopup (Data.Level currentLevel)
	{
		Scene.QueuePopup("ReadyPopup", currentLevel, (_parm) => {
			if (_parm != null) {
				var result = (Dictionary<string, object>)_parm;
				if ((bool)result["isPlay"]) {
					int addMoveCount = (int)result["addMoveCount"];
					result.Clear();
					result.Add("isEdit", false);
					result.Add("addMoveCount", addMoveCount);
					Scene.ChangeTo("PlayScene", result);
				}
			}
		});
	}

	/// <summary>
	/// Nulling the current package and level makes OnEnterScene derive them again from the unlock
	/// state.
	/// </summary>
	void SetChangeLevelInfo ()		
	{
		OnLeaveScene();

		object[] param = { false, false };
		DataContainer<Data.Root>.Data.currentPackage = null;
		DataContainer<Data.Root>.Data.currentLevel = null;
		isFirstSession = true;

		OnEnterScene(param);
	}

	/// <summary>
	/// Walks from the clicked package down to package 0. In the clicked package it starts at the
	/// level before the clicked one; in earlier packages it unlocks the package and starts at its
	/// last level. Going backward, it marks levels cleared with zero stars and score until it meets
	/// one already cleared. Example: clicking level 3 when levels 0–1 are cleared marks only level
	/// 2.
	/// </summary>
	public void OnClickCheatLevel (Data.Package clickpackage, Data.Level clicklevel)
	{
		clickpackage.record.locked = false;
		clickpackage.SaveContext();

		clicklevel.record.locked = false;
		clicklevel.SaveContext();

		for (int i = clickpackage.index; i >= 0; --i) {
			int j = 0;
			if (i == clickpackage.index) {
				j = clicklevel.num - 1;
			} else {
				DataContainer<Data.Root>.Data.packages[i].record.locked = false;
				DataContainer<Data.Root>.Data.packages[i].SaveContext();

				j = DataContainer<Data.Root>.Data.packages[i].levels.Length - 1;
			}

			for (; j >= 0; --j) {
				if (DataContainer<Data.Root>.Data.packages[i].levels[j].record.isClear) {
					break;
				}

				DataContainer<Data.Root>.Data.packages[i].levels[j].record.locked = false;
				DataContainer<Data.Root>.Data.packages[i].levels[j].record.starCount = 0;
				DataContainer<Data.Root>.Data.packages[i].levels[j].record.bestScore = 0;
				DataContainer<Data.Root>.Data.packages[i].levels[j].record.isClear = true;
				DataContainer<Data.Root>.Data.packages[i].levels[j].SaveContext();

				isFirstSession = true;
			}
			OnSync(DataContainer<Data.Root>.Data.packages[i]);
		}

		object[] param = { false, false };
		DataContainer<Data.Root>.Data.currentPackage = clickpackage;
		DataContainer<Data.Root>.Data.currentLevel = clicklevel;

		OnEnterScene(param);

		ReadyPopup(DataContainer<Data.Root>.Data.currentLevel);
	}

	/// <summary>
	/// Every uncleared package is flagged cleared, but only the first uncleared one has all its
	/// levels cleared with one star, and its reward marked gained when it has coins.
	/// </summary>
	void LevelClear ()
	{
		Data.Package lockedPackage = null;
		for (int i = 0, count = DataContainer<Data.Root>.Data.packages.Length; i < count; ++i) {
			if (DataContainer<Data.Root>.Data.packages[i].record.isClear == false) {
				if (lockedPackage == null) {
					lockedPackage = DataContainer<Data.Root>.Data.packages[i];
				}

				DataContainer<Data.Root>.Data.packages[i].record.isClear = true;
				DataContainer<Data.Root>.Data.packages[i].SaveContext();
			}

			for (int j = 0, countj = DataContainer<Data.Root>.Data.packages[i].levels.Length; j < countj; ++j) {
				if (lockedPackage != null) {
					if (lockedPackage == DataContainer<Data.Root>.Data.packages[i]) {
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.locked = false;
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.isClear = true;
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.starCount = 1;
						DataContainer<Data.Root>.Data.packages[i].levels[j].record.bestScore = 0;
						if (DataContainer<Data.Root>.Data.packages[i].levels[j].boardCondition.rewardCoin > 0) {
							DataContainer<Data.Root>.Data.packages[i].levels[j].record.isGainReward = true;
						}
						DataContainer<Data.Root>.Data.packages[i].levels[j].SaveContext();

						// After that package's last level, the next package and its first level
						// are unlocked; the i+1 < count check covers the final package.
						if (i + 1 < count && j + 1 == countj) {
							DataContainer<Data.Root>.Data.packages[i + 1].record.locked = false;
							DataContainer<Data.Root>.Data.packages[i + 1].SaveContext();

							DataContainer<Data.Root>.Data.packages[i + 1].levels[0].record.locked = false;
							DataContainer<Data.Root>.Data.packages[i + 1].levels[0].SaveContext();
						}
					}
				}
			}

			OnSync(DataContainer<Data.Root>.Data.packages[i]);
		}

		OnLeaveScene();

		// isMoveToCharacter=true so the re-entry walks the bunny from the newly cleared levels.
		object[] param = { true, false };
		DataContainer<Data.Root>.Data.currentPackage = null;
		DataContainer<Data.Root>.Data.currentLevel = null;
		isFirstSession = true;

		OnEnterScene(param);
	}

	/// <summary>
	/// The break leaves only the inner loop, so each package raises at most one cleared level to 3
	/// stars. packageCount ends as the last package changed, or 0.
	/// </summary>
	void StarChange ()
	{
		int packageCount = 0;
		for (int i = 0, count = DataContainer<Data.Root>.Data.packages.Length; i < count; ++i) {
			for (int j = 0, countj = DataContainer<Data.Root>.Data.packages[i].levels.Length; j < countj; ++j) {
				if (DataContainer<Data.Root>.Data.packages[i].levels[j].record.isClear && DataContainer<Data.Root>.Data.packages[i].levels[j].record.starCount != 3) {
					DataContainer<Data.Root>.Data.packages[i].levels[j].record.starCount = 3;
					DataContainer<Data.Root>.Data.packages[i].levels[j].SaveContext();

					packageCount = i;
					break;
				}
			}
		}

		OnLeaveScene();

		object[] param = { false, false };
		OnEnterScene(param);

		OnSync(DataContainer<Data.Root>.Data.packages[packageCount]);
	}

	/// <summary>
	/// Starts two independent syncs with no ordering between them. Package info is saved on either
	/// success result, and user data when its callback reports true.
	/// </summary>
	void OnSync (Data.Package package)
	{
		FacebookSync.SyncPackageLevelClearInfo(package, (sync, _package) => {
			if (sync == SYNC_MESSAGE.SUCCESS_CHANGED) {
				FacebookSync.SavePackageLevelClearInfo(package);
			} else if (sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED) {
				FacebookSync.SavePackageLevelClearInfo(package);
			}
		});
		FacebookSync.SyncUserDataInfo((sync) => {
			if (sync) {
				FacebookSync.SaveUserDataInfo();
			}
		});
	}

	void OnEscape ()
	{
		if (levelCurtain.activeSelf) {
			return;
		}

		Scene.ChangeTo("MainScene");
	}

	/// <summary>
	/// param must be an object[] holding two bools: isMoveToCharacter, then isReadyPopup.
	/// </summary>
	public void OnEnterScene(object param)
	{
		Debug.Log("dev-广告进入关卡界面-LevelSceneHandler--OnEnterScene");
		MyAdvertisementManager.OnShowInnerAds(2);
		MyAdvertisementManager.OnShowBannerAds(false);
		if (CrossPromotionManagerV2.Instance != null && CrossPromotionManagerV2.Instance.state == CP_State.SHOW)
		{
			CrossPromotionManagerV2.Instance.Hide();
		}
		if (CrossPromotionManagerV2.Instance != null)
		{
			CrossPromotionManagerV2.Instance.Show("MainScene", CP_Mode.MAIN);
		}
		object[] datas = (object[])param;
		isMoveToCharacter = (bool)datas[0];
		isReadyPopup = (bool)datas[1];

		// Must be set before MakeThemeItems and GetUnLockEpisodeIndex, which both compare against
		// it.
		starCount = DataContainer<Data.Root>.Data.StarCount();				

		levelCurtain.SetActive(false);
		arriveAnimation.Init();								
															
															
		if (DataContainer<Data.Root>.Data.currentPackage == null) {			
			SetCurrentPackage();											
			// viewThemeIndex is reset only when the current package had to be derived.
			viewThemeIndex = DataContainer<Data.Root>.Data.currentPackage.index;
		}
		if (DataContainer<Data.Root>.Data.currentLevel == null) {			
			SetCurrentLevel();										
		}
		MakeThemeItems();													

		// GetUnLockEpisodeIndex runs, saving any unlocks, before the coroutine starts.
		StartCoroutine(CoUpdateLevel(GetUnLockEpisodeIndex()));				
																							
		Scene.ShowOverlay("SettingOverlay", null);
	}

	public void OnLeaveScene()
	{
		if (CrossPromotionManagerV2.Instance != null && CrossPromotionManagerV2.Instance.state == CP_State.SHOW)
		{
			CrossPromotionManagerV2.Instance.Hide();
		}
		levelCurtain.SetActive(false);
		Scene.CloseOverlay("SettingOverlay");
	}

	/// <summary>
	/// Builds once; later calls keep the existing items and their pooled buttons.
	/// </summary>
	void MakeThemeItems ()										
	{
		if (themeItems.Count > 0) {
			return;
		}

		for (int i = 0, count = themeItems.Count; i < count; ++i) {
			themeItems[i].Abandon();
		}
		themeItems.Clear();

		isFirstSession = true;

		for (int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; ++i) {
			var package = DataContainer<Data.Root>.Data.packages[i];

			ThemeItem themeItem = new ThemeItem();
			themeItem.Setup(themeObjs[package.index], package, starCount);
			themeItems.Add(package.index, themeItem);
		}
	}

	/// <summary>
	/// Uses num of the last unlocked level (default 0) as an array index, so num must match the
	/// level's position.
	/// </summary>
	void SetCurrentLevel ()
	{
		if (DataContainer<Data.Root>.Data.currentPackage == null) {
			SetCurrentPackage();
		}

		int levelIndex = 0;
		for (int i = 0; i < DataContainer<Data.Root>.Data.currentPackage.levels.Length; ++i) {
			if (DataContainer<Data.Root>.Data.currentPackage.levels[i].record.locked == false) {
				levelIndex = DataContainer<Data.Root>.Data.currentPackage.levels[i].num;
			}
		}
		DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[levelIndex];
		PriveLio.Diagnostics.Debugger.Assert(DataContainer<Data.Root>.Data.currentLevel != null);
	}

	/// <summary>
	/// Picks the unlocked package with the highest array position, the same rule as
	/// GetPlayedPackage.
	/// </summary>
	void SetCurrentPackage ()
	{
		Data.Package currentPackage = null;
		for (int i = 0, count = DataContainer<Data.Root>.Data.packages.Length; i < count; ++i) {
			if (DataContainer<Data.Root>.Data.packages[i].record.locked == false) {
				currentPackage = DataContainer<Data.Root>.Data.packages[i];
			}
		}

		PriveLio.Diagnostics.Debugger.Assert(currentPackage != null);
		DataContainer<Data.Root>.Data.currentPackage = currentPackage;
	}
}
