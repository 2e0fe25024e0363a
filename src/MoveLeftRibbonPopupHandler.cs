/*
 * Plays a timed in-and-out banner. On entry it plays the bubble animation and starts one coroutine
 * that slides and fades the background and particles in from the right and brings the ready sprite
 * in. It then holds, sends both out to the left and closes MoveLeftRibbonPopup by itself. The
 * waits add up to about 1.35 s: 0.2 s, a 0.8 s hold, a 0.05 s stagger and a final 0.3 s.
 */
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Data;
using Holoville.HOTween;
using Spine.Unity;
using TMPro;
using UnityEngine;

public class MoveLeftRibbonPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;
    public tk2dSprite bg;
    public tk2dSprite ready;
    public SkeletonAnimation bubbleAnimator;
    public LineParticle lineParticle;

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
      

        BMSoundHelper.Play("play_10move");

        StartCoroutine(CoMoveLeftRibbonPopupAnimation());
    }

    public void OnLeavePopup()
    {
    }

    private IEnumerator CoMoveLeftRibbonPopupAnimation()
    {
        bubbleAnimator.state.SetAnimation(0, "animation", false);

        // Start states are reset on every run. bg starts 15 units right and fully transparent;
        // ready starts flattened to zero height at alpha 125/255, one unit along -z from bg.
        bg.transform.localPosition = Vector3.right * 15;
        bg.transform.localScale = new Vector3(1, 1, 1);

        ready.transform.localScale = new Vector3(1, 0, 1);

        bg.color = new Color32(255, 255, 255, 0);
        ready.color = new Color32(255, 255, 255, 125);

        ready.transform.localPosition = (Vector3.right * 15) + (Vector3.back * 1);

        HOTween.To(bg.transform, 0.4f, new TweenParms().Prop("localPosition", Vector3.zero));
        HOTween.To(bg, 0.4f, new TweenParms().Prop("color", new Color(1,1,1,1)));
        HOTween.To(bg.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one));

        for (int i = 0; i < lineParticle.particleList.Count; i++)
        {
            lineParticle.particleList[i].color = new Color32(255, 255, 255, 0);
            HOTween.To(lineParticle.particleList[i], 0.4f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
        }

        yield return new WaitForSeconds(0.2f);

        // EaseOutBack with overshoot 1 carries the ready sprite slightly past its centre target
        // before it settles.
        HOTween.To(ready.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.zero + Vector3.back * 1).Ease(EaseType.EaseOutBack,1));
        HOTween.To(ready.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
        HOTween.To(ready, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));

        yield return new WaitForSeconds(0.8f);

        // The exit mirrors the entry: bg moves to 15 units left, fades out and flattens, while the
        // particles fade over 0.3 s.
        HOTween.To(bg.transform, 0.3f, new TweenParms().Prop("localPosition", Vector3.left * 15));
        HOTween.To(bg, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(bg.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1,0,1)));

        for (int i = 0;i < lineParticle.particleList.Count;i++)
        {
            HOTween.To(lineParticle.particleList[i], 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        }

        yield return new WaitForSeconds(0.05f);
        
        HOTween.To(ready.transform, 0.2f, new TweenParms().Prop("localPosition", (Vector3.left * 15) + (Vector3.back * 1)));
        HOTween.To(ready.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 0, 1)));
        HOTween.To(ready, 0.2f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));

        // This 0.3 s wait covers the ready sprite's 0.2 s exit before the popup closes itself.
        yield return new WaitForSeconds(0.3f);
        
        Scene.ClosePopup("MoveLeftRibbonPopup");
    }
}
