/*
 * Grows the transform to hoverScale while pressed and tweens it back on release to the scale
 * captured in Initialize, using one HOTween tweener at a time. Each transition kills any running
 * tween first, so two never fight over localScale, and OnComplete clears the reference.
 */
using UnityEngine;
using Holoville.HOTween;

public class UButtonScale : UButton {
	public Vector3 hoverScale = Vector3.one * 1.1f;
	public float tweenDuration = 0.1f;
	
	private Tweener tweener = null;
	private Vector3 orgScale;
	
	public UButtonScale() : base() {
		
	}
	
	private void OnDisable() {
		if (IsTweening()) {
			HOTween.Kill(tweener);
		    tweener = null;
		}
		// Disabling snaps back to the recorded scale, so the button is not left enlarged
		// mid-tween.
		transform.localScale = orgScale;
	}
	
	protected override void Initialize() {
		orgScale = transform.localScale;
	}
	
	protected override void OnHoverOver() {
		if (IsTweening()) {
			HOTween.Kill(tweener);
		    tweener = null;
		}
		// hoverScale is an absolute scale, not a multiplier of orgScale; no tween starts when the
		// transform is already there.
		if (transform.localScale != hoverScale) {
			TweenParms parms = new TweenParms().Prop("localScale", hoverScale);
			parms.OnComplete(() => { tweener = null; });
			tweener = HOTween.To(transform, tweenDuration, parms);
		}
	}
	
	protected override void OnHoverOut() {
		if (IsTweening()) {
			HOTween.Kill(tweener);
		    tweener = null;
		}
		if (transform.localScale != orgScale) {
			TweenParms parms = new TweenParms().Prop("localScale", orgScale);
			parms.OnComplete(() => { tweener = null; });
			tweener = HOTween.To(transform, tweenDuration, parms);
		}
	}
	
	private bool IsTweening() {
		return tweener != null && !tweener.destroyed;
	}
}
