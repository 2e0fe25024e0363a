/*
 * Shows the level-clear result popup. OnEnterPopup expects an object[] holding a Level and a
 * ScoreInfo and keeps both in fields. It then fills the texts, picks the event or plain layout,
 * hides every star and best-score graphic, and skins the popup by the level's clear condition.
 * Last, it starts StarAnimation, which reads the same fields to reveal the earned stars one at a
 * time, show the best badge when the score reaches the stored best, and request an interstitial
 * ad. The buttons and escape close the popup with a ClearType result, each guarded by IsPopupOpen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Data;
using TMPro;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using static PriveLio.Context;

using Tween = Holoville.HOTween.HOTween;

public class ClearPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    Camera cam;

    [SerializeField]
    GameObject curtain;

    public TextMeshPro missionText;
    public tk2dSprite[] stars;
    public tk2dSprite[] starBubbles;
    public tk2dSprite[] whiteStars1;
    public tk2dSprite[] whiteStars2;
    public ParticleSystem[] particle;
    public TextMeshPro score;
    public GameObject bestRoot;
    public tk2dSprite best;
    public GameObject wolf;
    public GameObject baby;
    public GameObject carrots;
    public tk2dSlicedSprite bg;
    public tk2dSprite bg_in;
    public tk2dSprite ribbonl;
    public tk2dSprite ribbonr;
    public TextMeshPro levelNumber;

    public static string closeMessage;
    public GameObject eventBg;
    public GameObject noEventBg;
    public EventProgress progress;

    private Level level;
    private ScoreInfo scoreInfo;

    // IHandlerBase implementation

    public void DoDataExchange()
    {

    }

   
    public void OnEnterPopup(object param)
    {
        Debug.Log("lumo--广告闯关成功ClearPopupHandler--OnEnterPopup");
        // The cross-promotion lineup is shown only when its manager instance exists; OnLeavePopup
        // hides it again.
        if (CrossPromotionManagerV2.Instance != null)
        {
            CrossPromotionManagerV2.Instance.Show("ClearPopup", CP_Mode.LINEUP);
        }
        // Replaces the score label and both Next button captions by child path before the rest of
        // the popup is filled.
        OnChinesizationGameOver();

        MyAdvertisementManager.OnShowInnerAds(5);

        BMSoundHelper.Play("popup_in");

        // param must be an object[] with the Level at index 0 and the ScoreInfo at index 1; any
        // other shape throws on these casts.
        var args = (object[])param;
        level = (Level)args[0];
        scoreInfo = (ScoreInfo)args[1];

        // levelNumber is zero-based, so level 0 is displayed as 1.
        levelNumber.text = "关卡 " + (level.levelNumber + 1);
        // The "#,###" pattern formats 12345 as "12,345" but turns 0 into an empty string, so zero
        // is handled separately.
        score.text = scoreInfo.score == 0 ? "0" : string.Format("{0:#,###}", scoreInfo.score);

        // The event layout and its progress animation are used only when both checks pass; in
        // every other case the plain layout is shown.
        if (SpecialEvent.IsAvailableSpecial() && !SpecialEvent.IsVaildSpecialPopup())
        {
            eventBg.SetActive(true);
            noEventBg.SetActive(false);
            progress.AniProgress();
        }
        else
        {
            eventBg.SetActive(false);
            noEventBg.SetActive(true);
        }

        // Everything is hidden first so a reopened popup shows no stars from a previous result;
        // StarAnimation turns on only the earned ones.
        best.gameObject.SetActive(false);
        // The loop runs over stars.Length but also indexes starBubbles, whiteStars1 and
        // whiteStars2, so those arrays must be at least as long.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
            starBubbles[i].gameObject.SetActive(false);
            whiteStars1[i].gameObject.SetActive(false);
            whiteStars2[i].gameObject.SetActive(false);
        }

        baby.SetActive(false);
        carrots.SetActive(false);
        wolf.SetActive(false);

        // The conditions are tested in the order baby, wolf, carrot, and the first true one wins;
        // a level with both isGetBaby and isKillWolf gets the bunny skin.
        if (level.clearCondition.isGetBaby == true)
        {
            bg.spriteName = "bg_popup_normal-out";
            bg_in.spriteName = "bg_cha-bunny";
            ribbonl.spriteName = "bg_title-normal";
            ribbonr.spriteName = "bg_title-normal";


            baby.SetActive(true);

            // The outline and underlay get the same colour: green for the bunny skins, red (200,
            // 63, 32) for the wolf skin.
            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));

            missionText.text = "你救了所有的\n小兔子!";
        }
        else if (level.clearCondition.isKillWolf == true)
        {
            bg.spriteName = "bg_popup_boss-out";
            bg_in.spriteName = "bg_cha-wolf";
            ribbonl.spriteName = "bg_title-boss";
            ribbonr.spriteName = "bg_title-boss";

            wolf.SetActive(true);

            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(200, 63, 32, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(200, 63, 32, 255));

            missionText.text = "你打败了狼!";
        }
        else if (level.clearCondition.isGetCarrot == true)
        {
            bg.spriteName = "bg_popup_normal-out";
            bg_in.spriteName = "bg_cha-bunny";
            ribbonl.spriteName = "bg_title-normal";
            ribbonr.spriteName = "bg_title-normal";

            carrots.SetActive(true);

            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));

            missionText.text = "你收集了\n所有的胡萝卜!";
        }
        else
        {
            // The fallback reuses the bunny background and the carrot figure, with its own mission
            // caption.
            bg.spriteName = "bg_popup_normal-out";
            bg_in.spriteName = "bg_cha-bunny";
            ribbonl.spriteName = "bg_title-normal";
            ribbonr.spriteName = "bg_title-normal";

            carrots.SetActive(true);

            levelNumber.renderer.material.SetColor("_OutlineColor", new Color32(77, 135, 0, 255));
            levelNumber.renderer.material.SetColor("_UnderlayColor", new Color32(77, 135, 0, 255));

            missionText.text = "所有的泡沫破灭!";
        }

        /// 星星动画
        StartCoroutine(StarAnimation());
    }

    /// <summary>
    /// Each earned star takes 0.4 s after an initial 0.4 s delay. Three stars therefore finish
    /// after 1.6 s, and only then do the best-score check and the ad request run.
    /// </summary>
    IEnumerator StarAnimation()
    {
        yield return new WaitForSeconds(0.4f);

        // scoreInfo.star is used as a count and must not exceed the length of stars, the three
        // other sprite arrays or particle.
        for (int i = 0; i < scoreInfo.star; i++)
        {
            stars[i].transform.localScale = Vector3.one;
            starBubbles[i].transform.localScale = Vector3.one;
            whiteStars1[i].transform.localScale = Vector3.one * 1.2f;
            whiteStars2[i].transform.localScale = Vector3.one * 1.2f;

            stars[i].color = new Color(1f, 1f, 1f, 1f);
            starBubbles[i].color = new Color(1f, 1f, 1f, 1f);
            whiteStars1[i].color = new Color(1f, 1f, 1f, 1f);
            whiteStars2[i].color = new Color(1f, 1f, 1f, 1f);
        }

        for (int i = 0; i < scoreInfo.star; i++)
        {
            stars[i].gameObject.SetActive(true);
            starBubbles[i].gameObject.SetActive(true);
            whiteStars2[i].gameObject.SetActive(true);
            whiteStars1[i].gameObject.SetActive(true);

            // Each star's two white flashes grow (to 4x and 2x) while fading to transparent, and
            // the star and its bubble swell to 2x.
            Tween.To(whiteStars2[i].transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 4f));
            Tween.To(whiteStars1[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2f));
            Tween.To(stars[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2));
            Tween.To(starBubbles[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 2));
            Tween.To(whiteStars2[i], 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
            Tween.To(whiteStars1[i], 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));

            // The wait matches the 0.2 s swell, so the shrink back to normal size with EaseOutBack
            // starts exactly when the swell ends.
            yield return new WaitForSeconds(0.2f);

            Tween.To(whiteStars1[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f));
            Tween.To(stars[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
            Tween.To(starBubbles[i].transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
            particle[i].Play();

            // The sound index is one-based: the first star plays "clear_star1".
            BMSoundHelper.Play("clear_star" + (i + 1));

            yield return new WaitForSeconds(0.2f);
        }

        // The comparison uses >=, so a score equal to the stored best also shows the badge.
        if (scoreInfo.score >= level.record.bestScore)
        {
            BMSoundHelper.Play("clear_highscore");
            best.gameObject.SetActive(true);
            best.transform.localScale = Vector3.one * 1.2f;

            // bestRoot starts turned to -100 degrees, and the relative 100-degree quaternion tween
            // below swings it back to 0 while the badge fades in and shrinks from 1.2x to 1x.
            bestRoot.transform.eulerAngles = new Vector3(0, 0, -100);
            best.color = new Color(1f, 1f, 1f, 0f);

            Tween.To(best, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
            Tween.To(best.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
            Tween.To(bestRoot.transform, 0.3f, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, 100), EaseType.Linear, true).Beyond360()));
        }

        /// 显示广告
        AdManager.ShowInterstitial("YTIME", true, (success) =>
        {

        });
    }

    /// <summary>
    /// The cross promotion is hidden only when its state is SHOW.
    /// </summary>
    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out");

        if(CrossPromotionManagerV2.Instance != null && CrossPromotionManagerV2.Instance.state == CP_State.SHOW)
        {
            CrossPromotionManagerV2.Instance.Hide();
        }
    }

    void OnClickNext()
    {
        Debug.Log("lumo--广告闯关成功ClearPopupHandler--OnClickNext");
        BMSoundHelper.Play("common_button");
        // The IsPopupOpen guard keeps a repeated click from closing the popup a second time.
        if (Scene.IsPopupOpen("ClearPopup"))
        {
            // ClearType.Next is handed to ClosePopup as the result; Close and Replay do the same
            // with their own values.
            Scene.ClosePopup("ClearPopup", ClearType.Next);
        }
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("common_button");
        if (Scene.IsPopupOpen("ClearPopup"))
        {
            Scene.ClosePopup("ClearPopup", ClearType.Close);
        }
    }

    void OnClickReplay()
    {
        BMSoundHelper.Play("common_button");
        if (Scene.IsPopupOpen("ClearPopup"))
        {
            Scene.ClosePopup("ClearPopup", ClearType.Replay);
        }
    }

    /// <summary>
    /// Escape gives the same ClearType.Close result as the close button, without the click sound.
    /// </summary>
    void OnEscape()
    {
        if (Scene.IsPopupOpen("ClearPopup"))
        {
            Scene.ClosePopup("ClearPopup", ClearType.Close);
        }
    }


    /// <summary>
    /// Each path must exist under this object, or Find returns null and the GetComponent call
    /// throws.
    /// </summary>
    private void OnChinesizationGameOver()
    {
        transform.Find("Form/scoreText").GetComponent<TextMeshPro>().text = "分数:";
        transform.Find("Form/event/Next/text").GetComponent<TextMeshPro>().text = "下一关";
        transform.Find("Form/noEvent/Next/text").GetComponent<TextMeshPro>().text = "下一关";
    }
}
