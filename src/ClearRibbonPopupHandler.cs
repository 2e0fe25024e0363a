/*
 * Plays a short level-cleared banner and then closes it. OnEnterPopup takes the Level directly as
 * param and picks the image by the clear condition. It then starts two coroutines that run side by
 * side: one fires each star particle system 0.2 s apart with firework sounds, the other slides the
 * background and clear sprites in from the right and pops the image. The second coroutine then
 * squashes the image away, slides everything out to the left and closes the popup by name. Its
 * waits add up to 2.75 s (0.3 + 1.2 + 0.2 + 0.1 + 0.2 + 0.05 + 0.7).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Data;
using Holoville.HOTween;
using Spine;

using Tween = Holoville.HOTween.HOTween;

public class ClearRibbonPopupHandler : MonoBehaviour, IPopupWnd {
    [SerializeField]
    Camera cam;

    [SerializeField]
    GameObject curtain;

    public tk2dSprite bg;
    public tk2dSprite clear;
    public Spine.Unity.SkeletonAnimation bubbleAnimator;
    public LineParticle lineParticle;
    public ParticleSystem[] stars;
    public tk2dSprite img;

    Level level;

    // IHandlerBase implementation

    public void DoDataExchange()
    {

    }

    public void OnEnterPopup(object param)
    {
        // Unlike the result popup, param here is the Level itself, not an array.
        level = (Level)param;

        if (level.clearCondition.isGetBaby == true)
        {
            img.spriteName = "img_win_baby";
        }
        else if (level.clearCondition.isKillWolf == true)
        {
            img.spriteName = "img_win_boss";
        }
        else if (level.clearCondition.isGetCarrot == true)
        {
            img.spriteName = "img_win_carrot";
        }
        else
        {
            // Levels with no flagged condition reuse the baby image.
            img.spriteName = "img_win_baby";
        }

        StartCoroutine(CoClearRibbonPopupAnimation());
        StartCoroutine(CoClearRibbonParticleAnimation());
    }

    public void OnLeavePopup()
    {        
    }


   IEnumerator CoClearRibbonParticleAnimation()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].Play();
            // i % 3 + 1 cycles the sound names, so five particle systems play fireworks 1, 2, 3,
            // 1, 2.
            BMSoundHelper.Play(string.Format("clear_fireworks{0}", (i % 3 + 1)));
            yield return new WaitForSeconds(0.2f);
        }
    }
   
    IEnumerator CoClearRibbonPopupAnimation()
    {
        // Track 0 with loop false plays the bubble animation once.
        bubbleAnimator.state.SetAnimation(0, "animation", false);
        // The image starts flattened and wide (1.5 by 0.2) and springs to full size later with the
        // elastic tween.
        img.transform.localScale = new Vector3(1.5f, 0.2f, 1f);

        // The background starts 15 units to the right and fully transparent, then slides to the
        // origin while fading in over 0.4 s.
        bg.transform.localPosition = Vector3.right * 15;
        bg.transform.localScale = new Vector3(1f, 1f, 1f);

        clear.transform.localScale = new Vector3(1f, 0f, 1f);

        bg.color = new Color32(255, 255, 255, 0);
        clear.color = new Color32(255, 255, 255, 125);

        // The clear sprite keeps a one-unit offset along Vector3.back along its whole path, so its
        // depth stays separate from the background.
        clear.transform.localPosition = Vector3.right * 15 + Vector3.back * 1f;
        Tween.To(bg.transform, 0.4f, new TweenParms().Prop("localPosition", Vector3.zero));
        Tween.To(bg, 0.4f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
        Tween.To(bg.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one));

        /// 라인 파티클
        for (int i = 0; i < lineParticle.particleList.Count; i++)
        {
            // The line particles are reset to transparent and fade in together with the
            // background.
            lineParticle.particleList[i].color = new Color32(255, 255, 255, 0);
            Tween.To(lineParticle.particleList[i], 0.4f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
        }

        /// 축하해
        yield return new WaitForSeconds(0.3f);
        // The 0.3 s wait lets the background arrive before the image pops, with a one-second
        // elastic ease.
        Tween.To(img.transform, 1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutElastic, 1f));

        /// 반짝
        Tween.To(clear.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero + Vector3.back * 1f).Ease(EaseType.EaseOutBack, 1f));
        // The clear sprite opens from zero height to full size and from half alpha to opaque while
        // sliding in.
        Tween.To(clear.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
        Tween.To(clear, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));


        // The image is held for 1.2 s.
        yield return new WaitForSeconds(1.2f);

        // Squash-and-stretch exit: wide and flat, then thin and tall, then zero height, with each
        // wait equal to its tween's length so the steps follow one another.
        Tween.To(img.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.3f, 0.7f, 1)));
        yield return new WaitForSeconds(0.2f);

        Tween.To(img.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(0.4f, 1.3f, 1)));
        yield return new WaitForSeconds(0.1f);

        Tween.To(img.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 0f, 1)));

        yield return new WaitForSeconds(0.2f);

        // The exit mirrors the entry: the background slides 15 units to the left, fades out and
        // collapses in height.
        Tween.To(bg.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.left * 15));
        Tween.To(bg, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        Tween.To(bg.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 0f, 1)));

        for (int i = 0; i < lineParticle.particleList.Count; i++)
        {
            Tween.To(lineParticle.particleList[i], 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        }
        
        // The 0.05 s stagger makes the clear sprite leave just after the background.
        yield return new WaitForSeconds(0.05f);
        Tween.To(clear.transform, 0.2f, new TweenParms().Prop("localPosition", Vector3.left * 15 + Vector3.back * 1f));
        Tween.To(clear.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 0f, 1)));
        Tween.To(clear, 0.2f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        

        
        // The 0.7 s wait outlasts the 0.2 s and 0.3 s exit tweens, so the popup closes after
        // everything has faded.
        yield return new WaitForSeconds(0.7f);
        
        // The popup closes itself; OnLeavePopup has no cleanup to do.
        Scene.ClosePopup("ClearRibbonPopup");
    }
}
