/*
 * Shows a plus or minus bubble that pops up, rises while fading, and then destroys itself. SetData
 * picks the sprite and starts the HOTween sequence.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class PlusMinusHandler : BMRecycler {
	public tk2dSprite sprite;

	public void SetData(BubbleType type) {
		// Any type other than Minus shows the plus sprite.
		if (type == BubbleType.Minus) {
			sprite.spriteName = "bbl_minus_2";
		} else {
			sprite.spriteName = "bbl_plus_2";
		}
		
		DoDataExchange( );
	}

	public void DoDataExchange() {
		gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		Sequence s = new Sequence(new SequenceParms().OnComplete(() => {
			Debugger.Assert(this != null, "PlusMinusHandler  == null");
			if (this != null) {
				Destroy(gameObject);
			}
		}));
		// From 0 to 0.15s it scales from 0.5 to 1.2 with overshoot. From 0.15 to 0.3s it settles
		// to 1. From 0.3 to 0.6s it rises 0.5 units and fades to transparent.
		s.Insert(0.0f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one*1.2f).Ease(EaseType.EaseOutBack)));
		s.Insert(0.15f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one)));
		s.Insert(0.30f, HOTween.To(gameObject.transform, 0.30f, new TweenParms().Prop("position", gameObject.transform.position + Vector3.up * 0.5f)));
		s.Insert(0.30f, HOTween.To(sprite, 0.30f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))));
		s.Play();
	}
}
