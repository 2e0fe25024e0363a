/*
 * Fills a pre-level popup from the Data.Level passed to OnEnterPopup: the level label, best score,
 * earned stars and a mission panel chosen by the level's clear condition. Levels shown as 431 or
 * higher get a taller layout with the bunnycoin balance, the total star count, a box for buying up
 * to six extra moves at five coins each, and a one-time arrow tutorial. Play is blocked until
 * OnDidEnterPopup. Pressing it closes the popup with a dictionary holding isPlay and addMoveCount.
 * If moves were bought, the coins are charged first and a flying-coin animation plays before the
 * popup closes. SetForm resets addMoveCount and the layout on every open.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class ReadyPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField] private Camera cam;
    public TMPro.TextMeshPro missionText;
    public GameObject[] stars;
    public TMPro.TextMeshPro score;
    public GameObject wolf;
    public GameObject baby;
    public GameObject carrots;
    public GameObject form;
    public GameObject info;
    public GameObject btnPlay;
    public GameObject addBubble;
    public GameObject top;
    public GameObject tutorial;
    public GameObject arrowImg;
    public GameObject coinStart;
    public GameObject coinEnd;
    public GameObject coinRoot;
    public GameObject coin;
    public GameObject coinIcon;
    public tk2dSlicedSprite bg;
    public tk2dSlicedSprite bgIn;
    public tk2dSprite missionBG;
    public tk2dSprite ribbonl;
    public tk2dSprite ribbonr;
    public TMPro.TextMeshPro levelNumber;
    public TMPro.TextMeshPro bubbleCount;
    public TMPro.TextMeshPro cost;
    public TMPro.TextMeshPro coinCount;
    public TMPro.TextMeshPro starCount;
    /// <summary>
    /// Extra moves chosen in the add box, from 0 to 6; coins are only taken when Play is pressed.
    /// </summary>
    private int addMoveCount;
    /// <summary>
    /// Gates OnClickPlay: it is false from OnEnterPopup until OnDidEnterPopup, and false again once
    /// the coin animation starts.
    /// </summary>
    private bool isClickable;
    private Data.Level level;


    [SerializeField] private GameObject curtain;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        Debug.Log("dev-广告关卡界面-ReadyPopupHandler--OnEnterPopup提示框");
        MyAdvertisementManager.OnShowInnerAds(5);
        BMSoundHelper.Play("popup_in");
        // The param must be a Data.Level; any other type makes the cast throw.
        level = (Data.Level) param;
        isClickable = false;
        // levelNumber counts from zero, so level 0 is labelled 1.
        levelNumber.text = "关卡 " + (level.levelNumber + 1);
        // The format "#,###" renders 0 as an empty string, so zero is written as "0"; 12345 shows
        // as "12,345".
        score.text = level.record.bestScore != 0 ? string.Format("{0:#,###}", level.record.bestScore) : "0";
        // Star i is lit when i is below starCount; with 2 stars earned, indices 0 and 1 show.
        for (var i = 0; i < stars.Length; i++)
            if (i < level.record.starCount)
                stars[i].SetActive(true);
            else
                stars[i].SetActive(false);

        // All three mission figures are hidden first so that exactly one branch below can turn its
        // own figure back on.
        baby.SetActive(false);
        carrots.SetActive(false);
        wolf.SetActive(false);
        OnChinesizationReady();
        SetForm();

        // Conditions are tested in this order and the first true one wins, so a level flagged for
        // both baby and wolf gets the bunny panel.
        if (level.clearCondition.isGetBaby)
        {
            bg.spriteName = "bg_popup_normal-out";
            missionBG.spriteName = "bg_cha-bunny";
            ribbonl.spriteName = "bg_title-normal";
            ribbonr.spriteName = "bg_title-normal";
            baby.SetActive(true);
            // Each branch sets both colours because the material keeps whatever colour the
            // previous open left on it.
            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));
            missionText.text = "拯救所有\n的小兔子!";
        }
        else if (level.clearCondition.isKillWolf)
        {
            bg.spriteName = "bg_popup_boss-out";
            missionBG.spriteName = "bg_cha-wolf";
            ribbonl.spriteName = "bg_title-boss";
            ribbonr.spriteName = "bg_title-boss";
            wolf.SetActive(true);
            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(200, 63, 32, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(200, 63, 32, 255));
            missionText.text = "打败\n带着小兔子\n的狼。";
        }
        else if (level.clearCondition.isGetCarrot)
        {
            bg.spriteName = "bg_popup_normal-out";
            missionBG.spriteName = "bg_cha-bunny";
            ribbonl.spriteName = "bg_title-normal";
            ribbonr.spriteName = "bg_title-normal";
            carrots.SetActive(true);
            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));
            missionText.text = "收集\n胡萝卜!";
        }
        else
        {
            bg.spriteName = "bg_popup_normal-out";
            missionBG.spriteName = "bg_cha-bunny";
            ribbonl.spriteName = "bg_title-normal";
            ribbonr.spriteName = "bg_title-normal";
            carrots.SetActive(true);
            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));
            missionText.text = "消灭所有泡泡!";
        }
    }

    public void OnDidEnterPopup()
    {
        isClickable = true;
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out");
    }

    private void SetForm()
    {
        tutorial.SetActive(false);
        coinRoot.SetActive(false);
        addMoveCount = 0;
        // The test uses the one-based number, so levelNumber 430 and above get the taller panel.
        if (level.levelNumber + 1 >= 431)
        {
            form.transform.localPosition = new Vector3(0f, .77f, 0f);
            info.transform.localPosition = new Vector3(.1f, -1.14f, -2f);
            btnPlay.transform.localPosition = new Vector3(0f, -5.52f, -.1f);
            bg.dimensions = new Vector2(600, 758);
            bgIn.dimensions = new Vector2(570, 724);
            addBubble.SetActive(true);
            top.SetActive(true);
            // These four calls fill the extra widgets and run only for the taller panel.
            SetText();
            SetStarCount();
            SetAddBubbleBox();
            SetTutorial();
        }
        else
        {
            form.transform.localPosition = new Vector3(0f, 0f, 0f);
            info.transform.localPosition = new Vector3(.1f, -1.44f, -2f);
            btnPlay.transform.localPosition = new Vector3(0f, -4.188f, -.1f);
            bg.dimensions = new Vector2(600, 680);
            bgIn.dimensions = new Vector2(570, 650);
            // The smaller panel hides the add box and top bar, so their buttons cannot be reached.
            addBubble.SetActive(false);
            top.SetActive(false);
        }
    }

    private void SetText()
    {
        var coin = Wallet.GetItemCount("bunnycoin");
        // Same empty-string guard as the best score.
        coinCount.text = coin != 0 ? string.Format("{0:#,###}", coin) : "0";
    }

    private void UpdateSetText()
    {
        var coin = Wallet.GetItemCount("bunnycoin");
        // Counts the label up from its shown value to the new balance over 0.5 s; it is called
        // after the coins were spent.
        Director.textMeshEx.IncreaseNumberWithAnimation(coinCount, coin, 0.5f);
    }

    private void SetStarCount()
    {
        var star = DataContainer<Data.Root>.Data.StarCount();
        starCount.text = star != 0 ? string.Format("{0:#,###}", star) : "0";
    }

    private void SetAddBubbleBox()
    {
        // Example: an addMoveCount of 3 shows "+3" and "x15".
        bubbleCount.text = string.Format("+{0}", addMoveCount);
        cost.text = string.Format("x{0}", addMoveCount * 5);
    }

    private void SetTutorial()
    {
        // Killing old arrow tweens first keeps repeated opens from stacking loops.
        HOTween.Kill(arrowImg.transform);
        // The key defaults to 1, so the tutorial shows on the first qualifying open; writing 0
        // keeps it hidden afterwards.
        if (PlayerPrefs.GetInt("BUFF_TUTORIAL", 1) == 1)
        {
            tutorial.SetActive(true);
            arrowImg.transform.localPosition = new Vector3(0, -3f, 0);
            // Loops(-1, Yoyo) bounces the arrow between y -3 and -2 every 0.5 s until a tutorial
            // close or Escape kills it.
            var seq = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
            seq.Insert(0, HOTween.To(arrowImg.transform, 0.5f, new TweenParms()
                .Prop("localPosition", new Vector3(0, -2f, 0))
                .Ease(EaseType.Linear)));
            seq.Play();
            PlayerPrefs.SetInt("BUFF_TUTORIAL", 0);
            PlayerPrefs.Save();
        }
    }

    private void OnClickMoveUp()
    {
        // Six moves cost at most 30 coins.
        if (addMoveCount >= 6) return;
        // The balance must cover the new total: with 2 moves and 14 coins, 3 moves need 15, so
        // nothing changes.
        if (Wallet.GetItemCount("bunnycoin") >= (addMoveCount + 1) * 5)
        {
            addMoveCount++;
            SetAddBubbleBox();
        }
    }

    private void OnClickMoveDown()
    {
        // Keeps addMoveCount from going below zero.
        if (addMoveCount - 1 >= 0)
        {
            addMoveCount--;
            SetAddBubbleBox();
        }
    }

    private void OnClickCloseTutorial()
    {
        tutorial.SetActive(false);
        HOTween.Kill(arrowImg.transform);
    }

    private void OnClickStore()
    {
        BMSoundHelper.Play("common_button");
        // The close callback re-reads the balance, so the label reflects any change made while the
        // store was open.
        Scene.ShowPopup("StorePopup", null, close => { SetText(); });
    }

    private void OnClickPlay()
    {
        if (!isClickable) return;
        BMSoundHelper.Play("common_button");
        var parm = new Dictionary<string, object> {{"isPlay", true}, {"addMoveCount", addMoveCount}};

        // With moves bought, the coroutine charges the coins and closes the popup later; otherwise
        // the popup closes at once.
        if (addMoveCount > 0) StartCoroutine(CoShowCoinAnimation(parm));
        else Scene.ClosePopup("ReadyPopup", parm);
    }

    private IEnumerator CoShowCoinAnimation(Dictionary<string, object> parm)
    {
        // Coins are taken and saved before the animation, so the charge does not depend on the
        // tween finishing; Play is locked until the popup closes, so they are taken once.
        isClickable = false;
        Wallet.Use("bunnycoin", addMoveCount * 5, "READY_ADDMOVE");
        Wallet.Save();
        // Both coin objects are placed 10 units along -z from the coin icon and the Play button.
        coinRoot.transform.position = coinIcon.transform.position + Vector3.back * 10;
        coinEnd.transform.position = btnPlay.transform.position + Vector3.back * 10;

        coinEnd.SetActive(false);
        coinStart.SetActive(true);
        coinRoot.SetActive(true);
        coin.SetActive(false);
        coin.transform.localPosition = Vector3.zero;

        var seq = new Sequence();

        // The path goes from the coin icon to the Play button, with the middle point one third of
        // the way in x and two thirds in y. Example: an icon at (3,3) and a button at (0,-3) give
        // a middle point of (2,-1), which bends the curve.
        var path = new[]
        {
            coinIcon.transform.position + Vector3.back,
            new Vector3((2 * (coinIcon.transform.position.x + Vector3.back.x) + btnPlay.transform.position.x) / 3,
                ((coinIcon.transform.position.y + Vector3.back.y) + 2 * btnPlay.transform.position.y) / 3,
                (coinIcon.transform.position.z + Vector3.back.z)),
            btnPlay.transform.position + Vector3.back
        };

        TweenParms tp = new TweenParms()
            .Prop("position", new PlugVector3Path(path, PathType.CatmullRom));
        // Timeline: the coin appears at 0.6 s, flies for 0.9 s along the CatmullRom path and
        // arrives at 1.5 s.
        seq.InsertCallback(0.6f, ShowFlyingCoin);
        seq.Insert(0.6f, HOTween.To(coin.transform, 0.9f, tp));
        seq.InsertCallback(1.5f, OnCoinArrived);
        seq.Play();
        // The 2 s wait outlasts the 1.5 s sequence, so the popup closes only after the coin has
        // arrived.
        yield return new WaitForSeconds(2f);
        Scene.ClosePopup("ReadyPopup", parm);
    }

    private void OnClickClose()
    {
        BMSoundHelper.Play("common_button");
        // Close sends isPlay false and no addMoveCount, and it never charges coins.
        var parm = new Dictionary<string, object> {{"isPlay", false}};
        Scene.ClosePopup("ReadyPopup", parm);
    }

    private void OnEscape()
    {
        // Escape first dismisses a visible tutorial; only a later press closes the popup, and it
        // passes null instead of a dictionary.
        if (tutorial.activeSelf)
        {
            tutorial.SetActive(false);
            HOTween.Kill(arrowImg.transform);
        }
        else Scene.ClosePopup("ReadyPopup", null);
    }

    

    private void OnChinesizationReady()
    {
        // Button and score captions are found by child path and rewritten on every open.
        transform.Find("Form/BtnPlay/text").GetComponent<TMPro.TextMeshPro>().text = "开始";
        transform.Find("Form/Info/scoreText").GetComponent<TMPro.TextMeshPro>().text = "最高分:";
    }

    private void ShowFlyingCoin()
    {
        coin.SetActive(true);
    }

    private void OnCoinArrived()
    {
        // Swaps the flying coin for coinEnd at the button, then animates the balance down to its
        // new value.
        coin.SetActive(false);
        coinEnd.SetActive(true);
        UpdateSetText();
    }
}
