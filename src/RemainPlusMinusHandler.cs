/*
 * Shows a signed count that grows, settles, rises and fades over 0.6 seconds, then destroys its
 * GameObject.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class RemainPlusMinusHandler : BMRecycler {

	public TMPro.TextMeshPro text;
	public TMPro.TextMeshProFont redfont;
	public TMPro.TextMeshProFont bluefont;

	public void SetData(int count) {
		// Zero and positive counts show "+ n" in the blue font, and negative counts show "- n" in
		// red. For example, -3 gives "- 3".
		text.text = count>=0? 	string.Format("+ {0}", Mathf.Abs(count)) : 
								string.Format("- {0}", Mathf.Abs(count));
		text.font = count>=0? bluefont : redfont;

		DoDataExchange();
	}

	public void DoDataExchange() {
		gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		
		Sequence s = new Sequence(new SequenceParms().OnComplete(() => {
			Debugger.Assert(this != null, "RemainPlusMinusHandler  == null");
			if (this != null) {
				Destroy(gameObject);
			}
		}));
		s.Insert(0.0f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one*1.2f).Ease(EaseType.EaseOutBack)));
		s.Insert(0.15f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one)));
		// The target position is taken when the sequence is built, so the label rises 0.5 units
		// from where it stood at SetData.
		s.Insert(0.30f, HOTween.To(gameObject.transform, 0.30f, new TweenParms().Prop("position", gameObject.transform.position + Vector3.up * 0.5f)));
		// The fade target is white with zero alpha, so any tint on the text is replaced during the
		// fade.
		s.Insert(0.30f, HOTween.To(text, 0.30f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))));
		s.Play();
	}
}
