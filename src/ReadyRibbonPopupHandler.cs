/*
 * Plays a one-shot "ready" banner when the popup is entered, then closes the popup itself. The
 * background ribbon and line particles slide in from the right and fade and grow in. The ready
 * sprite then drops in with an overshoot, holds, and both flatten, fade and slide out to the left.
 * WaitForSeconds gaps between groups of parallel HOTween calls set the timing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class ReadyRibbonPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	public tk2dSprite bg;
	public tk2dSprite ready;
	public LineParticle lineParticle;
	public Spine.Unity.SkeletonAnimation bubbleAnimator;
	
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		StartCoroutine(CoReadyRibbonPopupAnimation());
	}
	
	// Leave the popup
	public void OnLeavePopup() 
	{
	}
	
	private IEnumerator CoReadyRibbonPopupAnimation()
	{
		BMSoundHelper.Play("play_ready");
		bubbleAnimator.state.SetAnimation(0, "animation", false);
		
		// Each entry resets both sprites to the same off-screen right pose, so replays look the
		// same.
		bg.transform.localPosition = Vector3.right * 15.0f;
		bg.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// A zero Y scale makes the sprite start flat and grow vertically.
		ready.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		
		bg.color = new Color32(255, 255, 255, 0);
		ready.color = new Color32(255, 255, 255, 125);
		// Ready keeps a one-unit Z offset from the background in every tween, so their depth order
		// never changes.
		ready.transform.localPosition = Vector3.right * 15.0f + Vector3.back * 1.0f;
		
		// ready bg vector3
		HOTween.To(bg.transform, 0.4f,	new TweenParms().Prop("localPosition", Vector3.zero));
		HOTween.To(bg, 0.4f,			new TweenParms().Prop("color", new Color(1.0f,	1.0f,	1.0f, 1.0f)));
		HOTween.To(bg.transform, 0.4f,	new TweenParms().Prop("localScale", 	Vector3.one));
		
		for(int i=0; i<lineParticle.particleList.Count; i++)
		{
			lineParticle.particleList[i].color = new Color32(255, 255, 255, 0);
			HOTween.To(lineParticle.particleList[i], 0.4f,	new TweenParms().Prop("color", new Color(1.0f,	1.0f,	1.0f, 1.0f)));
		}
		
		// The 0.2s wait starts ready while the 0.4s background tweens are still running, so the
		// two overlap.
		yield return new WaitForSeconds(0.2f);
		
		// ready in vector3
		HOTween.To( ready.transform, 0.3f,	new TweenParms().Prop("localPosition",	Vector3.zero + Vector3.back * 1.0f).Ease(EaseType.EaseOutBack, 1.0f) );
		HOTween.To( ready.transform, 0.3f,	new TweenParms().Prop("localScale",		Vector3.one));
		HOTween.To( ready, 0.3f,			new TweenParms().Prop("color", 			new Color(1.0f,	1.0f,	1.0f, 1.0f)));
		
		// Both sprites hold on screen for 0.8s before leaving.
		yield return new WaitForSeconds(0.8f);
		
		// ready bg out vector3
		HOTween.To(bg.transform, 0.3f,	new TweenParms().Prop("localPosition", Vector3.left * 15.0f));
		HOTween.To(bg, 0.3f,			new TweenParms().Prop("color", 		new Color(1.0f,	1.0f,	1.0f, 0.0f)));
		HOTween.To(bg.transform, 0.3f,	new TweenParms().Prop("localScale", new Vector3(1.0f,	0.0f,	1.0f)));
		
		for(int i=0; i<lineParticle.particleList.Count; i++)
		{
			HOTween.To(lineParticle.particleList[i], 0.3f,	new TweenParms().Prop("color", new Color(1.0f,	1.0f,	1.0f, 0.0f)));
		}
		
		// Ready leaves 0.05s after the background.
		yield return new WaitForSeconds(0.05f);
		
		// ready out vector3
		HOTween.To(ready.transform, 0.2f, new TweenParms().Prop("localPosition", 	Vector3.left * 15.0f + Vector3.back * 1.0f));
		HOTween.To(ready.transform, 0.2f, new TweenParms().Prop("localScale", 		new Vector3(1.0f, 0.0f, 1.0f)));
		HOTween.To(ready, 			0.2f, new TweenParms().Prop("color", 			new Color(1.0f, 1.0f, 1.0f, 0.0f)));
		
		// The 0.3s wait outlasts the 0.2s exit tweens, so the popup closes only after everything
		// has faded.
		yield return new WaitForSeconds(0.3f);
		
		Scene.ClosePopup("ReadyRibbonPopup");
	}
}
