/*
 * Runs a one-spin coin wheel popup. On entry it fills eight parallel reward tables, lays them onto
 * the wheel slots, and shows a spin, watch-ad or no-ads button depending on the reward-ad state. A
 * spin picks a weighted sector, then a coroutine eases the wheel over extra full turns onto that
 * sector while Update bends the pin as sector edges pass. When the wheel stops, the index held in
 * mForceReward drives the reward display and the wallet grant, and a PlayerPrefs key is written.
 * Pressing OK flies a coin along a curved path to the counter and then closes the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using TMPro;

public class CoinRoulettePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    /// <summary>
    /// Slot views on the wheel. RefreshCoinRouletteState indexes the reward tables by this array's
    /// length, so it must hold no more entries than MAX_COUNT.
    /// </summary>
    public RouletteItem[] items;//8

    public Transform wheel;
    public GameObject pin;

    public GameObject showAdsBtn;
    public GameObject spinBtn;
    public GameObject noAdsBtn;

    public GameObject coinRouletteEffect;

    public TextMeshPro message;
    public TextMeshPro coincount;
    public TextMeshPro starcount;

    public GameObject coinStart;
    public GameObject coinEnd;
    public GameObject coinRoot;
    public GameObject coin;
    public GameObject coinIcon;

    public GameObject rewardRoot;

    public GameObject itemGetEffect;
    public tk2dSprite itemIcon;
    public TextMeshPro itemCount;
    public TextMeshPro rewardMessage;


    /// <summary>
    /// Number of sectors. GetRandomElement sums exactly this many weights.
    /// </summary>
    private const int MAX_COUNT = 8;

    /// <summary>
    /// Set once the spin passes 96% progress or finishes, and cleared when the popup closes.
    /// </summary>
    private bool isRewardAniStarted = false;

    // Manage inner logics
    private bool mIsPlaying = false;
    /// <summary>
    /// Four parallel tables filled by SetItem, one entry per sector in wheel order, with index i
    /// drawn at i × 45 degrees.
    /// </summary>
    private int[] probabilities;
    private int[] itemCounts;
    private string[] itemSpriteNames;
    private string[] itemids;
    // Wheel rotation settings (random range)
    private float _Rotation_MinCycles = 2f;
    private float _Rotation_MaxCycles = 2f;
    private float _Rotation_MinTime = 5f;
    private float _Rotation_MaxTime = 5f;
    private float _SpeedUpTime = 0.2f;	// The first n seconds after rotation starts
                          // that the wheel accelerates.
    // Moderator: The higher, the harder it is to set the wheel in motion
    // and the higher the pull gets near the target angle.
    // Machine: Value 0 results in no friction which can be solved with CTRL.
    private float _Friction = 5f;
    /// <summary>
    /// Sector index chosen for the current spin, or -1 when none is pending. SetRewardItem does
    /// nothing while it is -1.
    /// </summary>
    private int mForceReward = -1;
    //-------------------------------------------------------------

    void Update()
    {
        UpdatePinAngle();
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("popup_in");

        // SetItem must run first because RefreshCoinRouletteState reads its tables.
        SetItem();

        RefreshCoinRouletteState();

        itemGetEffect.SetActive(false);

        SetText();
        SetStarCount();

        coinRoot.SetActive(false);

        OnChiensization();
    }

    public void OnLeavePopup()
    {
        isRewardAniStarted = false;
        BMSoundHelper.Play("popup_out");
    }

    /// <summary>
    /// Draws a sector by weight: the roll walks the running sum of probabilities, and the first
    /// bucket whose cumulative total exceeds it wins. Without the DAILY_SPIN_TIME key the roll is
    /// fixed at 56. With the totals running 6, 21, 41, 56, 58, index 4 is picked at 180 degrees. If
    /// no bucket matches, 0 is returned, Angle stays 0 and ElementIdx is left unchanged.
    /// </summary>
    private int GetRandomElement(ref int ElementIdx, out float Angle)
    {
        int roll = 0;
        if ((PlayerPrefs.HasKey("DAILY_SPIN_TIME") == false))
        {
            roll = 56;
        }
        else
        {
            int probabilitieSum = 0;

            for (int i = 0; i < MAX_COUNT; ++i)
            {
                probabilitieSum += probabilities[i];
            }
            roll = SeltaVex.BMTool.Rand(0, probabilitieSum);
        }

        Angle = 0;
        int howmuch = 0;
        // Each sector spans 360 / 8 = 45 degrees.
        float degree = 360 / probabilities.Length;

        for (int i = 0; i < probabilities.Length; ++i)
        {
            howmuch += probabilities[i];
            if (roll < howmuch)
            {
                ElementIdx = i;
                Angle = degree * i;
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Turns the wheel frame by frame from its current angle to ElementAngle plus whole extra
    /// turns. It quits without the callback if mIsPlaying is cleared elsewhere; otherwise it clears
    /// the flag and then invokes the callback.
    /// </summary>
    private IEnumerator CoPlay(int TargetElementIdx, float ElementAngle, Action callback = null)
    {
        float InitialAngle = 0f;
        InitialAngle = wheel.rotation.eulerAngles.z;

        // Gives the forward distance to the target. From 350 to 180, DeltaAngle gives -170, which
        // is lifted to 190; two cycles add 720, so the wheel turns 910 degrees and rests at 1260,
        // which is 180.
        float targetAngle = Mathf.DeltaAngle(InitialAngle, ElementAngle);
        if (targetAngle < 0)
        {
            targetAngle += 360;
        }

        // Rotate by minCycles ~ maxCycles
        float cycles = UnityEngine.Random.Range(_Rotation_MinCycles, _Rotation_MaxCycles);
        // Cycles are rounded up so the extra rotation is a whole number of turns and the resting
        // angle is unchanged.
        targetAngle += Mathf.CeilToInt(cycles) * 360;

        float _time = UnityEngine.Random.Range(_Rotation_MinTime, _Rotation_MaxTime);
        float _startTime = Time.time;
        float _speedUpTime = _SpeedUpTime;

        BMSoundHelper.Play("daily_wheel");

        while (true)
        {
            if (UpdateRotation(InitialAngle, targetAngle, _startTime, _time, _speedUpTime))
            {
                break;
            }
            yield return null;
            // Checked after each yield so a reset during the spin stops the coroutine without
            // calling the callback.
            if (!mIsPlaying)
            {
                yield break;
            }
        }

        mIsPlaying = false;

        if (callback != null)
        {
            callback();
        }
    }

    public void StartRound()
    {
        if (mIsPlaying == true)
        {
            return;
        }

        mIsPlaying = true;

        spinBtn.SetActive(false);

        float angle = 0f;
        // Writes the chosen index into mForceReward, which FinishAnimation and SetRewardItem read
        // later.
        GetRandomElement(ref mForceReward, out angle);

        coinRouletteEffect.SetActive(true);

        StartCoroutine(CoPlay(mForceReward, angle, FinishAnimation));
    }

    /// <summary>
    /// Maps elapsed time to an eased fraction of the total rotation, applies it, and returns true
    /// once the fraction reaches 1. The first speedUpTime seconds follow an ease-in power curve and
    /// the rest an ease-out, joined at speedUpFactor. With 5 s total and 0.2 s speed-up the factor
    /// is 0.04. At raw t 0.52, t2 is 0.5 and 1 - 0.5^5 is 0.96875, giving 0.97.
    /// </summary>
    private bool UpdateRotation(float initialAngle, float totalRotation, float initialTime, float totalTime, float speedUpTime)
    {
        // Interpolate rotation
        float t = Mathf.Clamp01((Time.time - initialTime) / totalTime);

        // Apply friction
        // 1. Hold back in the initial phase
        // 2. Pull in the finishing phase
        float speedUpFactor = speedUpTime / totalTime;
        if (t < speedUpFactor)
        {
            // initial phase: hold back
            t = Mathf.Pow(t / speedUpFactor, _Friction) * speedUpFactor;
        }
        else
        {
            // finishing phase: pull
            float f = 1f - speedUpFactor;
            float t2 = (t - speedUpFactor) / f;
            t = 1f - Mathf.Pow(1 - t2, _Friction);
            t = t * f + speedUpFactor;
        }

        float currentAngle = initialAngle + t * totalRotation;

        // Snaps the last half degree onto the target so the loop ends exactly on the sector angle.
        if (Mathf.Abs(currentAngle - (initialAngle + totalRotation)) < 0.5f)
        {
            currentAngle = initialAngle + totalRotation;
            t = 1f;
        }

        wheel.rotation = Quaternion.Euler(0f, 0f, currentAngle);

        if (t >= 0.96f && isRewardAniStarted == false)
        {
            isRewardAniStarted = true;
        }

        // Check for end
        return t >= 1f;
    }

    /// <summary>
    /// Folds the wheel angle into one 45-degree sector. The pin then ramps from 0 to -61.8 degrees
    /// between 14 and 21.8 (7.9230766 × 7.8 ≈ 61.8), holds until 24, and returns to 0 by 28.6
    /// (13.434783 × 4.6 ≈ 61.8). Outside that window the pin stays at 0.
    /// </summary>
    private void UpdatePinAngle()
    {
        float z = wheel.transform.eulerAngles.z;
        if (z < 0f)
        {
            z = 360f + z;
        }

        z %= 45f;

        float angle = 0f;

        if (14f <= z && z < 21.8f)
        {
            angle = -7.9230766f * (z - 14f);
        }
        else if (21.8f <= z && z < 24f)
        {
            angle = -61.8f;
        }
        else if (24f <= z && z < 28.6f)
        {
            angle = -61.8f + 13.434783f * (z - 24f);
        }
        else
        {
            angle = 0;
        }

        pin.transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }

    /// <summary>
    /// AnimationReward must run before mForceReward is reset, since SetRewardItem reads the index.
    /// The saved value is tomorrow's date; this class only checks whether the key exists.
    /// </summary>
    private void FinishAnimation()
    {
        isRewardAniStarted = true;

        AnimationReward();

        PlayerPrefs.SetString("DAILY_SPIN_TIME", DateTime.Now.AddDays(1).ToString("yyyy/MM/dd"));
        PlayerPrefs.Save();

        mForceReward = -1;

        coinRouletteEffect.SetActive(false);
    }

    private void AnimationReward()
    {
        // Stops any running tween on the icon so the new scale sequence does not fight an earlier
        // one.
        HOTween.Kill(itemIcon.transform);

        rewardRoot.SetActive(true);
        SetRewardItem();

        Sequence seq = new Sequence();

        seq.InsertCallback(0.15f, () =>
        {
            itemGetEffect.SetActive(true);
        });

        // The icon grows to 1.4 scale from 0.1 s to 0.5 s, then settles back to 1 by 0.8 s.
        seq.Insert(0.1f, HOTween.To(itemIcon.transform, 0.4f, new TweenParms()
            .Prop("localScale", new Vector3(1.4f, 1.4f, 1f))));

        seq.Insert(0.5f, HOTween.To(itemIcon.transform, 0.3f, new TweenParms()
            .Prop("localScale", new Vector3(1f, 1f, 1f))));

        seq.Play();
    }

    /// <summary>
    /// Shows the won sector and grants its count to the wallet. It also clears the ad-unlocked
    /// flag, so another spin needs another video.
    /// </summary>
    private void SetRewardItem()
    {
        if (mForceReward == -1)
        {
            return;
        }

        itemIcon.transform.localScale = Vector3.one;
        itemIcon.spriteName = itemSpriteNames[mForceReward];
        // The reward icon is drawn at 1.5 times its slot scale: 1.5 for the 50-coin art and 1.425
        // for the default art.
        float scale = GetIconScale(itemSpriteNames[mForceReward]) * 1.5f;
        itemIcon.scale = new Vector3(scale, scale, 1);
        // Counts of one or less are padded with two leading spaces.
        itemCount.text = itemCounts[mForceReward] <= 1 ? "  " + itemCounts[mForceReward] : "" + itemCounts[mForceReward];
        rewardMessage.text = itemCounts[mForceReward] <= 1 ? "你获得         金币。" : "你获得         金币。";

        //add item
        BMSoundHelper.Play("common_congrat");

        PriveLio.Wallet.Gain(itemids[mForceReward], itemCounts[mForceReward]);

        RewardVideoAd.SetPossibleToCoinRoulette(false);
    }

    private void OnClickSpin(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_button");

        StartRound();
    }

    private void OnClickVideoAd(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_button");
        Debug.Log(("dev--CoinRoulettePopUp-OnClickVideoAd-检查网路状态--视频：" + Application.internetReachability));
        if ((Application.internetReachability == NetworkReachability.NotReachable))
        {
            return;
        }
        // Input stays locked while the video plays and is unlocked in the callback whatever the
        // result.
        Scene.Lock();

        DWATTHelper.logEvent("RewardAds", "CoinRoulette", "Impression");

        RewardVideoAd.ShowVideo((result) =>
        {
            Scene.Unlock();

            if (result)
            {
                DWATTHelper.logEvent("RewardAds", "CoinRoulette", "Complete");

                // A completed video unlocks one spin, and the refresh swaps in the spin button.
                RewardVideoAd.SetPossibleToCoinRoulette(true);

                RefreshCoinRouletteState();
            }
        });
    }

    private void OnClickClose()
    {
        if (mIsPlaying)
        {
            return;
        }

        BMSoundHelper.Play("common_button");

        Scene.ClosePopup("CoinRoulettePopup");
    }

    private void OnClickOK()
    {
        // The active coin root acts as a guard, so repeat taps during the flight are ignored.
        if (coinRoot.activeSelf)
        {
            return;
        }
        BMSoundHelper.Play("common_button");
        StartCoroutine(CoShowCoinAnimation());
    }

    /// <summary>
    /// Flies a coin from the reward icon to the coin counter. It appears at 0.6 s and follows a
    /// curved path for 0.9 s. At 1.5 s the end effect shows and the counter moves to the new wallet
    /// total. The popup closes at 3 s.
    /// </summary>
    private IEnumerator CoShowCoinAnimation()
    {
        // Vector3.back moves each point one unit toward negative z.
        coinRoot.transform.position = itemIcon.transform.position + Vector3.back;
        coinEnd.transform.position = coinIcon.transform.position + Vector3.back;

        coinEnd.SetActive(false);
        coinStart.SetActive(true);
        coinRoot.SetActive(true);

        coin.SetActive(false);
        coin.transform.localPosition = Vector3.zero;

        Sequence seq = new Sequence();
        Vector3[] path = new Vector3[]
            {
                itemIcon.transform.position + Vector3.back,
                new Vector3()
            ,
                coinIcon.transform.position + Vector3.back
            };

        // The middle control point sits one third of the way along x and two thirds along y. From
        // (0,0) to (3,3) it is (1,2), which bends the curve.
        path[1] = new Vector3((2f * path[0].x + path[2].x) / 3, (path[0].y + 2f * path[2].y) / 3, path[0].z);
        var tweenParam = new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved));

        seq.InsertCallback(0.6f, () =>
        {
            coin.SetActive(true);
        });

        seq.Insert(0.6f, HOTween.To(coin.transform, 0.9f, tweenParam));

        seq.InsertCallback(1.5f, () =>
        {
            coin.SetActive(false);
            coinEnd.SetActive(true);
            UpdateSetText();
        });

        seq.Play();

        yield return new WaitForSeconds(3f);

        Scene.ClosePopup("CoinRoulettePopup");
    }

    private void OnEscape()
    {
        if (mIsPlaying)
        {
            return;
        }

        BMSoundHelper.Play("common_button");

        Scene.ClosePopup("CoinRoulettePopup");
    }

    //item
    private float GetIconScale(string _itemName)
    {
        // Per-art slot scale: 0.9 for the 35-coin image, 1 for the 50-coin image, and 0.95 for
        // anything else.
        float toScale = 0.95f;

        if (_itemName.Equals("img_coin35"))
        {
            toScale = 0.9f;
        }
        else if (_itemName.Equals("img_coin50"))
        {
            toScale = 1f;
        }

        return toScale;
    }

    private void SetItem()
    {
        // Weights sum to 100, and index 4 (50 coins) has weight 2.
        probabilities = new int[] { 6, 15, 20, 15, 2, 15, 12, 15 };

        itemCounts = new int[] { 10, 3, 1, 2, 50, 2, 5, 3 };

        itemSpriteNames = new string[] { "img_coin35", "icon_coin", "icon_coin", "icon_coin", "img_coin50", "icon_coin", "icon_coin", "icon_coin" };

        itemids = new string[] { "bunnycoin", "bunnycoin", "bunnycoin", "bunnycoin", "bunnycoin", "bunnycoin", "bunnycoin", "bunnycoin" };
    }

    /// <summary>
    /// Returns the wheel to its idle state. It clears the spin flag, hides the reward and effect,
    /// redraws each slot and zeroes the rotation. It then shows one of three buttons: spin when an
    /// ad already unlocked it, watch-ad when a video is available, and otherwise the no-ads notice.
    /// </summary>
    private void RefreshCoinRouletteState()
    {
        mIsPlaying = false;
        rewardRoot.SetActive(false);
        coinRouletteEffect.SetActive(false);

        for (int i = 0, cnt = items.Length; i < cnt; ++i)
        {
            items[i].Reset(itemSpriteNames[i], itemCounts[i], GetIconScale(itemSpriteNames[i]));
        }

        wheel.transform.localRotation = Quaternion.identity;

        if (RewardVideoAd.IsPossibleToCoinRoulette())
        {
            showAdsBtn.SetActive(false);
            spinBtn.SetActive(true);
            noAdsBtn.SetActive(false);
            message.text = "触摸按钮!";
        }
        else if (RewardVideoAd.IsPossibleToShowVideo())
        {
            showAdsBtn.SetActive(true);
            spinBtn.SetActive(false);
            noAdsBtn.SetActive(false);
            message.text = "看广告，玩转盘!";
        }
        else
        {
            showAdsBtn.SetActive(false);
            spinBtn.SetActive(false);
            noAdsBtn.SetActive(true);
            message.text = "现在没有广告了。";
        }
    }

    private void SetText()
    {
        int bunnycoinCount = PriveLio.Wallet.GetItemCount("bunnycoin");
        // The custom format "#,###" prints nothing for zero, hence the explicit "0".
        coincount.text = (bunnycoinCount != 0) ? string.Format("{0:#,###}", bunnycoinCount) : "0";
    }

    private void UpdateSetText()
    {
        int bunnycoinCount = PriveLio.Wallet.GetItemCount("bunnycoin");

        // The counter moves to the wallet total, which already includes the grant made in
        // SetRewardItem.
        Director.textMeshEx.IncreaseNumberWithAnimation(coincount, bunnycoinCount, 0.5f);
    }

    private void SetStarCount()
    {
        int starCount = DataContainer<Data.Root>.Data.StarCount();
        starcount.text = (starCount != 0) ? string.Format("{0:#,###}", starCount) : "0";
    }


    //chienization 
    private void OnChiensization()
    {
        transform.Find("Form/Spin/Reward/RewardAni/Title").GetComponent<TextMeshPro>().text = "恭喜!";
        transform.Find("Form/Spin/Reward/RewardAni/Button/Ok/text").GetComponent<TextMeshPro>().text = "确定";
        transform.Find("Form/Spin/Reward/RewardAni/RewardMessage").GetComponent<TextMeshPro>().text = transform.Find("Form/Spin/Reward/RewardAni/RewardMessage").GetComponent<TextMeshPro>().text.Replace("You got", "你获得");
        transform.Find("Form/Spin/Reward/RewardAni/RewardMessage").GetComponent<TextMeshPro>().text = transform.Find("Form/Spin/Reward/RewardAni/RewardMessage").GetComponent<TextMeshPro>().text.Replace("Coins", "金币");
        transform.Find("Form/btn/ShowAds/text").GetComponent<TextMeshPro>().text = "显示广告";
        transform.Find("Form/btn/NoAds/text").GetComponent<TextMeshPro>().text = "一会见";
        transform.Find("Form/btn/Spin/text").GetComponent<TextMeshPro>().text = "旋转";

        transform.Find("Form/bg/title-bg/text").GetComponent<TextMeshPro>().text = "金币旋转";
    }
}
