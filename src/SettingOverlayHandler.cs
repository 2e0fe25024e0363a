/*
 * Runs a settings overlay: a bottom menu button that fans out into option buttons, a right-side
 * panel with Facebook and game-center tabs, coin and star counters, and promo entries stacked down
 * the side. OnEnterUIOveray resets both panels to closed, fills the counters, decides which promo
 * entries are active, stacks them, and subscribes to wallet changes; OnLeaveUIOveray unsubscribes,
 * so the two calls must come in pairs. Opening and closing run as coroutines that start HOTween
 * moves and wait the same duration while the curtain object is shown. The isOpened and
 * isRightSideOpened flags decide whether the next click opens or closes each panel. Facebook login
 * chains SDK init, SDK login, FacebookSync login and a three-part data sync before the scene is
 * unlocked.
 */
using Data;
using Holoville.HOTween;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using PriveLio;
using static PriveLio.Context;

public class SettingOverlayHandler : MonoBehaviour, IUIOverlay, IHandlerBase
{
    // 底部得按钮
    [SerializeField]
    private Camera cam;
    /// <summary>
    /// The curtain is shown at the start of every open and close coroutine and hidden when its
    /// tween time has passed.
    /// </summary>
    [SerializeField]
    private GameObject curtain;
    public GameObject top;
    public GameObject bottom;
    public GameObject right;
    public GameObject bigclose;
    public tk2dSprite menu;
    public tk2dSprite bgm;
    public tk2dSprite sfx;
    public tk2dSprite notice;

    // 右侧得按钮
    public GameObject rightSide;
    public GameObject bigRightSideClose;
    public tk2dSprite rightBtnFacebook;
    public tk2dSprite rightBtnGameCenter;
    public GameObject rightSideFacebook;
    public GameObject rightSideGameCenter;

    public TextMeshPro coincount;
    public TextMeshPro starcount;

    /// <summary>
    /// The menu buttons that CoBtnOpenAnimation fans out. Index positions matter: indices 2 and 3
    /// stay hidden on open, and index 4 is moved into the slot of index 2.
    /// </summary>
    public GameObject[] items;
    /// <summary>
    /// Flipped by OpenAnimation as soon as a move starts. False means the next menu click opens the
    /// menu.
    /// </summary>
    public bool isOpened;
    public bool isRightSideOpened;
    public tk2dSprite bgmIcon;
    public tk2dSprite sfxIcon;
    public tk2dSprite noticeIcon;
    public GameObject facebookLike;
    public AnimateScaleUpAndDown coinRoulette;
    public GameObject beginnerpack;
    public GameObject monthlypack;
    public GameObject facebookConnect;
    public GameObject facebookDisConnect;
    public GameObject euMessage;

    public GameObject apple;
    public GameObject google;

    public GameObject googleAchievement;
    public GameObject googleAchievementOff;
    public GameObject googleLeaderboard;
    public GameObject googleLeaderboardOff;
    public GameObject googleSignIn;
    public GameObject googleSignOut;

    Sequence eventAnimation;

    /// <summary>
    /// The open position of the right panel, taken from the scene layout. The open tween returns to
    /// this value, and the close tween moves x to 0 while keeping y and z.
    /// </summary>
    Vector3 rightSidePosition;
    void Awake()
    {
        // This is read in Awake because InitRightSideBtnPosition later moves rightSide to x 0.
        // Reading it after that move would store the closed position as the open one.
        rightSidePosition = rightSide.transform.localPosition;
    }

    private void Update()
    {

    }

    public void DoDataExchange()
    {
    }

    public void OnEnterUIOveray(object param)
    {
		// The bottom group is placed first. InitBtn then changes only its z, so the x and y set
		// here are kept.
		BunnyBannerAnchor.SetBottomPosition(bottom);

        SetText();
        SetStarCount();

        InitBtn();
        // 打开后节点就隐藏
        facebookLike.SetActive(false);
        // The coin roulette entry shows when either reward check passes. The popup callback in
        // OnClickCoinRoulette repeats the same test after the popup closes.
        if (RewardVideoAd.IsPossibleToCoinRoulette() || RewardVideoAd.IsPossibleToShowVideo())
        {
            coinRoulette.gameObject.SetActive(true);
            coinRoulette.StartAnimation();
        }
        else
        {
            coinRoulette.gameObject.SetActive(false);
            coinRoulette.StopAnimation();
        }
        SetBeginnerPack();
        SetMonthlyPack();
        // This call must come after facebookLike, coinRoulette, beginnerpack and monthlypack have
        // their active state set, because it only gives slots to the entries that are active at
        // that moment.
        InitSideBtnPosition();
        InitRightSideBtnPosition();
        // Adds OnChangedItem each time the overlay is entered. Entering twice without leaving
        // would make SetText run twice per wallet change.
        PriveLio.Wallet.itemChangedCallback += OnChangedItem;
        Debug.Log("sasa--SettingOverlayHandler--OnEnterUIOveray隐藏礼包==" + transform.childCount);

        // Runs last, so the child it hides stays hidden whatever the steps above did.
        OnChinesization();
    }
    public void OnLeaveUIOveray()
    {
        // Removes the handler added on enter. Without this, the wallet delegate keeps a reference
        // to this component and keeps calling SetText.
        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
    }
    void InitBtn()
    {
        // 把bottom得table放到最底部
        Vector3 localpositon = bottom.transform.localPosition;
        // z 0 is the closed depth. OpenAnimation pulls the group forward to -20 while the menu is
        // open.
        bottom.transform.localPosition = new Vector3(localpositon.x, localpositon.y, 0);
        // Hides every menu button so the menu starts closed. CoBtnOpenAnimation shows them again
        // when the menu opens.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetActive(false);
        }
        bigclose.SetActive(false);
    }

    // 对底部的icon进行重排
    void InitSideBtnPosition()
    {
        // Entries are stacked in a fixed order: facebookLike, coinRoulette, beginnerpack,
        // monthlypack. An inactive entry takes no slot. Example: with facebookLike hidden and the
        // other three active, the y values are -3, -5.75 and -8.5. Each entry keeps its own x and
        // z.
        float startY = -3;
        float spacingY = -2.75f;
        int propCount = 0;
        if (facebookLike.activeSelf)
        {
            Vector3 facebookLikePos = facebookLike.transform.localPosition;
            facebookLike.transform.localPosition = new Vector3(facebookLikePos.x, startY + spacingY * propCount, facebookLikePos.z);
            propCount++;
        }
        if (coinRoulette.gameObject.activeSelf)
        {
            Vector3 coinRoulettePos = coinRoulette.transform.localPosition;
            coinRoulette.transform.localPosition = new Vector3(coinRoulettePos.x, startY + spacingY * propCount, coinRoulettePos.z);
            propCount++;
        }
        if (beginnerpack.activeSelf)
        {
            Vector3 beginnerpackPos = beginnerpack.transform.localPosition;
            beginnerpack.transform.localPosition = new Vector3(beginnerpackPos.x, startY + spacingY * propCount, beginnerpackPos.z);
            propCount++;
        }
        if (monthlypack.activeSelf)
        {
            Vector3 monthlypackPos = monthlypack.transform.localPosition;
            monthlypack.transform.localPosition = new Vector3(monthlypackPos.x, startY + spacingY * propCount, monthlypackPos.z);
            propCount++;
        }
    }

    void InitRightSideBtnPosition()
    {
        // Forces the right panel into its closed state, whatever state it was in before.
        isRightSideOpened = false;

        rightBtnGameCenter.spriteName = "icn_trophy";
        rightBtnFacebook.spriteName = "icn_facebook";

        // Exactly one of apple and google is shown for the Apple and Google store types. For any
        // other store type, both are hidden.
        apple.SetActive(Platform.Info.storeType == PlatformContext.StoreType.AppleStore);
        google.SetActive(Platform.Info.storeType == PlatformContext.StoreType.GoogleStore);


        // 把right得table隐藏
        Vector3 localpositon = right.transform.localPosition;
        // x 0 and z 0 together make the closed layout. RightSideOpenAnimation pulls right to z -20
        // while the panel is open.
        right.transform.localPosition = new Vector3(0, localpositon.y, 0);

        // Moves the panel to x 0 at its recorded y. CoRightSideBtnOpenAnimation tweens it back to
        // rightSidePosition.
        rightSide.transform.localPosition = new Vector3(0, rightSidePosition.y, 0);

        bigRightSideClose.SetActive(false);
    }

    void SetBeginnerPack()
    {
        // 购买过后就不显示
        if (Wallet.GetItemCount("beginner") > 0)
        {
            // Any owned beginner item hides the entry and skips the date checks below.
            beginnerpack.SetActive(false);
            return;
        }
        DateTime firstDay = Profile.InstallTime.AddHours(12);
        DateTime lastDay = Profile.InstallTime.AddDays(2);
        DateTime today = DateTime.Now;
        if (firstDay < today)
        {
            if (today <= lastDay)
            {
                beginnerpack.SetActive(false);
                return;
            }
        }
        beginnerpack.SetActive(false);
    }

    void SetMonthlyPack()
    {
        // 如果少于1天也不显示
        int day = Profile.DaysAfterInstall;
        // DaysAfterInstall below 1 covers the install day itself. The entry is hidden before any
        // date math runs.
        if (day < 1)
        {
            monthlypack.SetActive(false);
            return;
        }

        // 计算当前月
        int month = day / 30;
        DateTime today = DateTime.Now;
        // Each 30-day period has a window that opens one day into the period and lasts 7 days.
        // Example: on day 45, integer division gives month 1, so the window runs from install plus
        // 31 days to install plus 38 days, and day 45 falls outside it.
        DateTime startDate = Profile.InstallTime.AddDays(month * 30 + 1);
        DateTime endDate = startDate.AddDays(7);

        // 不在显示时间内不显示
        if (startDate > today || today > endDate)
        {
            monthlypack.SetActive(false);
            return;
        }

        // 如果选择 不显示
        string dontShowDate = PlayerPrefs.GetString("DATE_DONT_SHOW_MONTHLYPACK", "NONE");
        // A stored "don't show" date counts only if it falls strictly after the window start and
        // no later than the window end.
        if (dontShowDate != "NONE")
        {
            // DateTime.Parse reads the string with the current culture and throws a
            // FormatException if it cannot parse it.
            DateTime oldDontShowDate = DateTime.Parse(dontShowDate);
            if (startDate < oldDontShowDate && oldDontShowDate <= endDate)
            {
                monthlypack.SetActive(false);
                return;
            }
            else
            {
                // A date from an earlier window is reset to NONE and saved, so it is not parsed
                // again on later visits.
                PlayerPrefs.SetString("DATE_DONT_SHOW_MONTHLYPACK", "NONE");
                PlayerPrefs.Save();
            }
        }

        // Purchase dates follow the same window rule and the same reset-to-NONE rule as the "don't
        // show" date above.
        string purchasedDate = PlayerPrefs.GetString("DATE_PURCHASED_MONTHLYPACK", "NONE");
        if (purchasedDate != "NONE")
        {
            DateTime oldPurchasedDate = DateTime.Parse(purchasedDate);
            if (startDate < oldPurchasedDate && oldPurchasedDate <= endDate)
            {
                monthlypack.SetActive(false);
                return;
            }
            else
            {
                PlayerPrefs.SetString("DATE_PURCHASED_MONTHLYPACK", "NONE");
                PlayerPrefs.Save();
            }
        }

        monthlypack.SetActive(false);
    }

    // 主本打开
    void OpenAnimation()
    {
        // Toggles the menu: it opens when isOpened is false and closes otherwise.
        BMSoundHelper.Play("common_button");
		if (isOpened == false)
		{
			Vector3 localpositon = bottom.transform.localPosition;
			// z -20 brings the bottom group forward while the menu is open. The close callback
			// puts it back to z 0 only after the close tween ends.
			bottom.transform.localPosition = new Vector3(localpositon.x, localpositon.y, -20);
			StartCoroutine(CoBtnOpenAnimation());
			// The flag flips as soon as the tween starts, not when it ends. A second click within
			// 0.2 seconds therefore starts the reverse move.
			isOpened = true;
		}
		else
		{
			// This callback runs after the 0.2-second close tween. It resets the depth and hides
			// the curtain, and CoBtnCloseAnimation then hides the curtain again.
			StartCoroutine(CoBtnCloseAnimation(delegate ()
			{
				// 把bottom得table放到最底部
				Vector3 local = bottom.transform.localPosition;
				bottom.transform.localPosition = new Vector3(local.x, local.y, 0);
				curtain.SetActive(false);
				return;
			}));
            isOpened = false;
		}
    }
    /// <summary>
    /// Shows the close button and the menu buttons, refreshes their icons, and starts every move at
    /// once. It then waits for the move's own length before hiding the curtain.
    /// </summary>
    IEnumerator CoBtnOpenAnimation()
    {
        Debug.Log("sasa--广告打开设置界面SettingOverlayHandler--CoBtnOpenAnimation");
        MyAdvertisementManager.OnShowInnerAds(MyAdsMgrDy.InnerAdsLocType.Setting);
        curtain.SetActive(true);
        bigclose.SetActive(true);

        for (int i = 0; i < items.Length; i++)
        {
            // Indices 2 and 3 stay hidden while the menu is open.
            if (i == 2 || i == 3)
            {
                items[i].SetActive(false);
            }
            else
            {
                items[i].SetActive(true);
            }
        }
        // Refreshes the BGM, SFX and notice icons before the buttons become visible.
        SetBtn();
        
        for (int i = 0; i < items.Length; i++)
        {
            if (i == 4)
            {
                // Item 4 moves 3 × 1.7 = 5.1 units, the same offset index 2 would get, so it fills
                // the gap left by the hidden button.
                HOTween.To(items[i].transform, 0.2f, new TweenParms().Prop("localPosition", items[i].transform.localPosition + Vector3.right * 3f * 1.7f));
            }
            else
            {
                // Moves are relative to each button's current position. Index i moves (i + 1) ×
                // 1.7, so index 0 moves 1.7 and index 5 moves 10.2. This relies on the buttons
                // starting at the menu position, where the close coroutine leaves them.
                HOTween.To(items[i].transform, 0.2f, new TweenParms().Prop("localPosition", items[i].transform.localPosition + Vector3.right * (i + 1) * 1.7f));
            }
        }
        // The wait matches the 0.2-second tween, so the curtain is hidden only once the buttons
        // have arrived.
        yield return new WaitForSeconds(0.2f);

        curtain.SetActive(false);
    }
    IEnumerator CoBtnCloseAnimation(Action end)
    {
        PriveLio.Diagnostics.Debugger.Assert(end != null, "Callback is null");
        curtain.SetActive(true);

        for (int i = 0; i < items.Length; ++i)
        {
            // Each button is sent to the menu button's position but keeps its own z, which
            // collapses the fan back onto the menu.
            Vector3 resultpos = menu.transform.localPosition;
            resultpos.z = items[i].transform.localPosition.z;
            HOTween.To(items[i].transform, 0.2f, new TweenParms().Prop("localPosition", resultpos));
        }
        yield return new WaitForSeconds(0.2f);
        bigclose.SetActive(false);
        // The end callback runs only after the 0.2-second wait. The assert above reports a null
        // callback, and this check then skips it.
        if (end != null)
            end();
        curtain.SetActive(false);
    }

    // 右侧打开
    void RightSideOpenAnimation(tk2dUIItem item)
    {
        // Opens the right panel and selects a tab based on the GameObject name of the item that
        // was clicked.
        PriveLio.Diagnostics.Debugger.Assert(item != null, "item is null");
        BMSoundHelper.Play("common_button");
        // Only the names "facebook" and "gamecenter" select a tab. Any other name skips tab setup
        // but can still open the panel.
        if (item.gameObject.name.Equals("facebook"))
        {
            // 刷新地位状态
            rightSideFacebook.SetActive(false);
            rightSideGameCenter.SetActive(false);
            rightBtnFacebook.spriteName = "icn_facebook_select";
            rightBtnGameCenter.spriteName = "icn_trophy";
            // 初始化facebook界面
            FaceBookOverlayInit();
        }
        else if (item.gameObject.name.Equals("gamecenter"))
        {
            rightSideFacebook.SetActive(false);
            rightSideGameCenter.SetActive(false);
            rightBtnFacebook.spriteName = "icn_facebook";
            rightBtnGameCenter.spriteName = "icn_trophy_select";
            // 根据网络状态设置谷歌槽按钮
            if (Platform.Info.storeType == PlatformContext.StoreType.GoogleStore)
            {
                // The Google Play buttons are refreshed only for the Google store type.
                SetGooglePlayBtn();
            }
        }

        // If the panel is already open, a click only switches the tab content and sprites.
        if (isRightSideOpened == false)
        {
            Vector3 localpositon = right.transform.localPosition;
            right.transform.localPosition = new Vector3(localpositon.x, localpositon.y, -20);
            StartCoroutine(CoRightSideBtnOpenAnimation());
            isRightSideOpened = true;
        }
    }

    private void FaceBookOverlayInit()
    {
        Debug.Log("sasa--SettingOverlayHandler--FaceBookOverlayInit");
        if (Platform.IsEU())
        {
            euMessage.SetActive(false);
            facebookConnect.SetActive(false);
            facebookDisConnect.SetActive(false);
            return;
        }

        if (FacebookSync.IsLogin())
        {
            euMessage.SetActive(false);
            facebookConnect.SetActive(false);
            facebookDisConnect.SetActive(false);
        }
        else
        {
            euMessage.SetActive(false);
            facebookConnect.SetActive(false);
            facebookDisConnect.SetActive(false);
        }
    }

    IEnumerator CoRightSideBtnOpenAnimation()
    {
        curtain.SetActive(true);
        bigRightSideClose.SetActive(true);
        // EaseOutBack overshoots the target slightly, then settles at rightSidePosition. The
        // 0.5-second wait matches the tween before the curtain is hidden.
        HOTween.To(rightSide.transform, 0.5f, new TweenParms().Prop("localPosition", rightSidePosition).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.5f);
        curtain.SetActive(false);
    }
    void RightSideBtnCloseAnimation()
    {
        // Closing resets both tab sprites to their unselected names before the move starts.
        BMSoundHelper.Play("common_button");

        // 刷新地位状态
        rightBtnFacebook.spriteName = "icn_facebook";
        rightBtnGameCenter.spriteName = "icn_trophy";
        StartCoroutine(CoRightSideBtnCloseAnimation(delegate ()
        {
        // 把right得table放到最底部
        Vector3 local = right.transform.localPosition;
            right.transform.localPosition = new Vector3(local.x, local.y, 0);
            curtain.SetActive(false);
            // The open flag is cleared only in the callback, after the 0.3-second close tween.
            // Clicks on a tab during that time therefore do not start an open move.
            isRightSideOpened = false;
        }));
    }
    IEnumerator CoRightSideBtnCloseAnimation(Action end)
    {
        PriveLio.Diagnostics.Debugger.Assert(end != null, "Callback is null");
        curtain.SetActive(true);

        // Moves x back to 0 at the recorded y and z. EaseInBack pulls the panel back a little
        // before it leaves.
        HOTween.To(rightSide.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0, rightSidePosition.y, rightSidePosition.z)).Ease(EaseType.EaseInBack));

        yield return new WaitForSeconds(0.3f);
        // The close button is hidden, then the callback runs, which restores depth, hides the
        // curtain and clears the flag.
        bigRightSideClose.SetActive(false);
        if (end != null)
            end();
    }
    void OnClickSettingBgm()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSettingBgm");
        // The flag is flipped first so that BGMSetting applies the new state. SetBtn then updates
        // the icon to match.
        BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
        SingletonMonoBehaviour<Director>.Instance.BGMSetting();
        BMSoundHelper.Play("common_button");
        SetBtn();
    }

    void OnClickSettingSfx()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSettingSfx");
        // Unlike BGM, the SFX toggle makes no Director call. The click sound plays after the
        // toggle, so it follows the new SFX state.
        BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
        BMSoundHelper.Play("common_button");
        SetBtn();
    }

    void OnClickSettingNotice()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSettingNotice");
        BMSoundHelper.Play("common_button");
        // The flag is toggled and saved before the alarms change, so the stored option matches the
        // alarm state.
        DataContainer<Data.Root>.Data.options.record.notice = !DataContainer<Data.Root>.Data.options.record.notice;
        DataContainer<Data.Root>.Data.options.SaveContext();

        // When notices are on, the alarms are registered. When they are off, every registered
        // alarm is removed.
        if (DataContainer<Data.Root>.Data.options.record.notice == true)
        {
            BunnyPopAlarm.RegisterAlarm();
        }
        else
        {
            BunnyPopAlarm.AllUnRegister();
        }
        // 设置按钮文字图片
        SetBtn();
    }
    void OnClickFeedBack()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickFeedBack");
        BMSoundHelper.Play("common_button");
        // 进入游戏反馈
        SeltaVex.Share.SendFeedback();
        // The menu buttons are active only while the menu is open, so this toggle runs the close
        // path.
        OpenAnimation();
    }

    void OnClickExit()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickExit");
        BMSoundHelper.Play("common_button");
        bigclose.SetActive(false);
        // The scene change is requested first. The close toggle then runs its coroutine on this
        // object.
        Scene.ChangeTo("MainScene");
        OpenAnimation();
    }

    void OnClickStore()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickStore");
        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("StorePopup");
    }

    void OnClickLevelClear()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickLevelClear");
        // Does nothing unless IsEnableCheat is set. DontRequireReceiver avoids an error when the
        // current scene has no LevelClear method.
        if (Profile.IsEnableCheat)
            Scene.CurrentScene().SendMessage("LevelClear", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Empty handler, so this click does nothing.
    /// </summary>
    void OnClickStarChange() { }

    // 专场活动
    void OnClickSpecialPack()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSpecialPack");
        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("SpecialSalePopup", SpecialSalePopupHandler.TYPE.EVENT, delegate (object isOk)
        {
        });
    }

    void OnClickBeginnerPack()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickBeginnerPack");
        BMSoundHelper.Play("common_button");
        // When the sale popup closes, the beginner entry's visibility is recomputed and the side
        // entries are stacked again.
        Scene.QueuePopup("SpecialSalePopup", SpecialSalePopupHandler.TYPE.BEGINNER_PACK, delegate (object isOk)
        {
            SetBeginnerPack();
            InitSideBtnPosition();
        });
    }

    void OnClickMonthlyPack()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickMonthlyPack");
        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("SpecialSalePopup", SpecialSalePopupHandler.TYPE.MONTHLY_PACK, delegate (object isOk)
        {
            // Same as the beginner pack callback: visibility is recomputed, then the side stack is
            // rebuilt.
            SetMonthlyPack();
            InitSideBtnPosition();
        });
    }

    void OnClickEventhunting()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickEventhunting");
        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("SpecialQuestPopup", null, delegate (object isOk)
        {
        });
    }

    void OnClickFacebookLike()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickFacebookLike");
        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("FacebookLikePopup", null, delegate (object isOk)
        {
            // The like entry stays visible only while neither the opened flag nor the closed flag
            // is set in the tutorial data.
            facebookLike.SetActive(!DataContainer<Data.Root>.Data.tutorialdata.record.isOpendFacebookLike && !DataContainer<Data.Root>.Data.tutorialdata.record.isClosedFacebookLike);
        });
    }

    void OnClickCoinRoulette()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickCoinRoulette");
        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("CoinRoulettePopup", null, delegate (object close)
        {
            // The roulette entry is shown again only if a reward check still passes after the
            // popup closes.
            if (RewardVideoAd.IsPossibleToCoinRoulette() || RewardVideoAd.IsPossibleToShowVideo())
            {
                coinRoulette.gameObject.SetActive(true);
                coinRoulette.StartAnimation();
            }
            else
            {
                coinRoulette.gameObject.SetActive(false);
                coinRoulette.StopAnimation();
            }
        });
    }

    // Facebook的登陆
    void OnClickFacebookLogIn()
    {
        Debug.Log("sasa--根据网络状态判断登陆方式--OnClickFacebookLogIn");
        // With no network, or when isMyGame is true, the failure result popup is shown and nothing
        // else happens.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Scene.ShowPopup("FacebookResultPopup", false);
            return;
        }
        // 这里我的游戏是不登陆facebook的
        if (MyGameManager.isMyGame == true)
        {
            Scene.ShowPopup("FacebookResultPopup", false);
            return;
        }

        // FB.Init is asynchronous. The scene stays locked until its callback unlocks it and
        // continues with Login.
        if (FB.IsInitialized == false)
        {
            Scene.Lock("Loading");
            FB.Init(delegate ()
            {
                Scene.Unlock();
                Login();
            });
        }
        else
        {
            Login();
        }
    }
    void Login()
    {
        // If the SDK is already logged in, nothing happens and no result popup is shown.
        if (FB.IsLoggedIn == false)
        {
            Scene.Lock("Loading");
            // Requests only the user_friends read permission. FacebookSync.LogIn is called from
            // the SDK callback.
            FB.LogInWithReadPermissions(new List<string>() { "user_friends" }, delegate (ILoginResult result)
            {
                FacebookSync.LogIn(
                    delegate (bool isLogIn)
                    {
                        // On success, the scene stays locked until CoSync has finished all three
                        // syncs.
                        if (isLogIn == true)
                        {
                            // Logs the login event with the current access token's user id.
                            DWATTHelper.logEvent("FB.Login", AccessToken.CurrentAccessToken.UserId, "");

                            // 데이터 싱크 확인
                            StartCoroutine(CoSync(
                                delegate ()
                                {
                                    // 레벨리스트 어드벤처 버튼 갱신 호출
                                    Scene.CurrentScene().SendMessage("SetChangeLevelInfo", SendMessageOptions.DontRequireReceiver);
                                    // Runs after the level info refresh message has been sent to
                                    // the current scene.
                                    Scene.Unlock();
                                    Scene.ShowPopup("FacebookResultPopup", true);
                                }
                            ));
                        }
                        else
                        {
                            // On failure, the scene is unlocked and the failure result popup is
                            // shown.
                            Scene.Unlock();
                            Scene.ShowPopup("FacebookResultPopup", false);
                        }
                        //刷新显示状态
                        FaceBookOverlayInit();
                    });
            });
        }
    }
    // Facebook的登出
    void OnClickFacebookLogOut()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickFacebookLogOut");
        // The logout and the panel refresh happen only when FacebookSync reports a logged-in user.
        if (FacebookSync.IsLogin())
        {
            FacebookSync.LogOut();
            // 刷新界面状态
            FaceBookOverlayInit();
        }
    }

    // 谷歌的登陆
    void OnClickSignIn()
    {

        Debug.Log("sasa--根据网络状态判断登陆方式");
        BMSoundHelper.Play("common_button");
        // With no network, or when isMyGame is true, this returns without any popup, unlike
        // Facebook login.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        // 这里我的游戏是不登陆谷歌的
        if (MyGameManager.isMyGame == true)
        {
            return;
        }
        Scene.Lock("Loading");

        // The scene is unlocked and the Google buttons refreshed in the callback, whether or not
        // authentication succeeded.
        PriveLio.Context.SocialPlatformBase.Authenticate(delegate (bool success)
        {
            Scene.Unlock();
            SetGooglePlayBtn();
        });
    }
    // 谷歌的退出
    void OnClickSignOut()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSignOut");
        BMSoundHelper.Play("common_button");
        PriveLio.Context.SocialPlatformBase.UnAuthenticate();
        SetGooglePlayBtn();
    }

    void OnClickAchieve()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSignOut");
        BMSoundHelper.Play("common_button");

        // 谷歌id已经登陆成功的话，直接显示奇迹按钮
        if (PriveLio.Context.SocialPlatformBase.Authenticated)
        {
            // 提交成绩
            AchievementReporter.SyncSocial();
            // When already authenticated, achievements and leaderboard scores are synced before
            // the achievements UI is shown.
            AchievementReporter.SyncLeader();

            // 然后显示奖励界面
            PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
        }
        else
        {
            Scene.Lock("Loading");
            // When not authenticated, the sign-in runs first. Syncing and the UI happen only if it
            // succeeds, and a failure just logs a warning.
            PriveLio.Context.SocialPlatformBase.Authenticate(delegate (bool success)
            {
                Scene.Unlock();
                if (success == true)
                {
                    // 根据网络状态设置谷歌槽按钮
                    if (Platform.Info.storeType == PlatformContext.StoreType.GoogleStore)
                    {
                        SetGooglePlayBtn();
                    }
                    // 提交成绩
                    AchievementReporter.SyncSocial();
                    AchievementReporter.SyncLeader();

                    // 然后显示奖励界面
                    PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
                    PriveLio.Context.SocialPlatformBase.Authenticate(null);
                }
                else
                {
                    Debug.LogWarning("SocialInit Fail");
                }
            });

        }
    }

    void OnClickLeader()
    {
        Debug.Log("sasa--SettingOverlayHandler--OnClickSignOut");
        BMSoundHelper.Play("common_button");
        // 谷歌id已经登陆成功的话，直接显示奇迹按钮
        if (PriveLio.Context.SocialPlatformBase.Authenticated)
        {
            // 提交成绩
            AchievementReporter.SyncSocial();
            AchievementReporter.SyncLeader();
            // Same flow as OnClickAchieve, but it ends by showing the leaderboard UI.
            PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
        }
        else
        {
            Scene.Lock("Loading");
            // Follows the same sign-in-first path as OnClickAchieve, with the leaderboard UI as
            // the final step.
            PriveLio.Context.SocialPlatformBase.Authenticate(delegate (bool success)
            {
                Scene.Unlock();
                if (success == true)
                {
                    // 根据网络状态设置谷歌槽按钮
                    if (Platform.Info.storeType == PlatformContext.StoreType.GoogleStore)
                    {
                        SetGooglePlayBtn();
                    }
                    // 提交成绩
                    AchievementReporter.SyncSocial();
                    AchievementReporter.SyncLeader();

                    PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
                    PriveLio.Context.SocialPlatformBase.Authenticate(null);
                }
                else
                {
                    Debug.LogWarning("SocialInit Fail");
                }
            });

        }
    }

    IEnumerator CoSync(Action complete)
    {
        // facebook
        int completeCount = 0;

        // Starts three asynchronous syncs. Each callback adds one to completeCount, whether its
        // result is used or not.
        FacebookSync.SyncAllPackageLevelClearInfo(delegate (SYNC_MESSAGE sync, Data.Package package)
        {
            // Package data is saved for both the changed and the unchanged success messages. Other
            // messages only count toward completion.
            if (sync == SYNC_MESSAGE.SUCCESS_CHANGED)
            {
                FacebookSync.SavePackageLevelClearInfo(package);
            }
            else if (sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED)
            {
                FacebookSync.SavePackageLevelClearInfo(package);
            }
            ++completeCount;
        });

        // Purchase data is saved only when the sync reports true.
        FacebookSync.SyncPurchasedInfo(delegate (bool sync)
        {
            if (sync == true)
            {
                FacebookSync.SavePurchasedInfo();
            }
            ++completeCount;
        });

        // User data follows the same rule as purchase data: it is saved only on true.
        FacebookSync.SyncUserDataInfo(delegate (bool sync)
        {
            if (sync == true)
            {
                FacebookSync.SaveUserDataInfo();
            }
            ++completeCount;
        });

        // Polls once per frame until all three callbacks have fired. A callback that never comes
        // keeps this coroutine waiting.
        while (completeCount < 3)
        {
            yield return new WaitForEndOfFrame();
        }

        // Waits one more frame after the count reaches 3 before calling complete.
        yield return new WaitForEndOfFrame();
        
        if (complete != null)
        {
            complete();
        }
    }

    void SetBtn()
    {
        // Maps each current setting to an on or off sprite name. This is called after every toggle
        // and on menu open.
        bgmIcon.spriteName = BMSoundHelper.EnableBGM ? "icon_bgm_on" : "icon_bgm_off";
        sfxIcon.spriteName = BMSoundHelper.EnableSFX ? "icon_sfx_on" : "icon_sfx_off";
        noticeIcon.spriteName = DataContainer<Data.Root>.Data.options.record.notice ? "icon_noti_on" : "icon_noti_off";
    }

    // 根据网络设置google按钮
    private void SetGooglePlayBtn()
    {
        // Exits early with all six Google buttons hidden when isMyGame is true.
        Debug.Log("sasa--根据网络状态设置google按钮--SetGooglePlayBtn");
        // 这里我的游戏是不登陆谷歌的
        if (MyGameManager.isMyGame == true)
        {
            googleAchievement.SetActive(false);
            googleAchievementOff.SetActive(false);
            googleLeaderboard.SetActive(false);
            googleLeaderboardOff.SetActive(false);
            googleSignIn.SetActive(false);
            googleSignOut.SetActive(false);
            return;
        }
        // 网络没问题的时候，该按钮可以打开界面
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // 谷歌id已经登陆成功的话，直接显示奇迹按钮
            if (Social.localUser.authenticated)
            {
                googleAchievement.SetActive(false);
                googleAchievementOff.gameObject.SetActive(false);
                googleLeaderboard.SetActive(false);
                googleLeaderboardOff.SetActive(false);
                googleSignIn.SetActive(false);
                googleSignOut.SetActive(false);
            }
            else//如果没有登陆的话，直接显示登陆按钮
            {
                // 显示登陆按钮
                googleAchievement.SetActive(false);
                googleAchievementOff.SetActive(false);
                googleLeaderboard.SetActive(false);
                googleLeaderboardOff.SetActive(false);
                googleSignIn.SetActive(false);
                googleSignOut.SetActive(false);
            }
        }
        else
        {
            googleAchievement.SetActive(false);
            googleAchievementOff.SetActive(false);
            googleLeaderboard.SetActive(false);
            googleLeaderboardOff.SetActive(false);
            googleSignIn.SetActive(false);
            googleSignOut.SetActive(false);
        }
    }
    void OnChangedItem(InventoryItem item, int count)
    {
        // Any change to a wallet item refreshes the coin text, whichever item changed.
        SetText();
    }

    void SetText()
    {
        int bunnycoinCount = Wallet.GetItemCount("bunnycoin");
        // The "#,###" format turns 0 into an empty string, so zero is written as "0". For example,
        // 12345 becomes "12,345" with the current culture's group separator.
        coincount.text = bunnycoinCount != 0 ? string.Format("{0:#,###}", bunnycoinCount) : "0";
    }

    void SetStarCount()
    {
        int currentStarCount = DataContainer<Data.Root>.Data.StarCount();
        // Uses the same format and the same zero handling as the coin counter.
        starcount.text = currentStarCount != 0 ? string.Format("{0:#,###}", currentStarCount) : "0";
    }

    void OnShowChild(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(true);
            Debug.Log("父对象的名字是" + parent.name + "子对象的名字是" + parent.GetChild(i).name);
            OnShowChild(parent.GetChild(i));
        }
    }

    void OnShowText(Transform parent)
    {
        TextMeshPro[] texts = parent.transform.GetComponentsInChildren<TextMeshPro>();
        for (int i = 0; i < texts.Length; i++)
        {
            Debug.Log("字体父对象的名字是：" + texts[i].transform.parent.name + "字体的名字是：" + texts[i].transform.name + "字体是" + texts[i].text);
        }
    }

    public void ForeachAllComponent(Transform obj)
    {
        Component[] components = obj.GetComponents<Component>();
        for (int i = 0; i < components.Length; i++)
        {
            print(obj.name + "对象的组件是：" + components[i].GetType());
        }
    }

    void OnFindParent(Transform child)
    {
        if (child.transform.parent != null)
        {
            Debug.Log("find父对象是：" + child.transform.parent.name);
            OnFindParent(child.transform.parent);
        }
    }

    void OnChinesization()
    {
        // Find looks up the path under this overlay's transform. If any part of the path is
        // missing, Find returns null and gameObject throws.
        transform.Find("Form/top/right").gameObject.SetActive(false);
    }
}
