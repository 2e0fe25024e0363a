/*
 * Shows a score message as a popup that grows, settles, rises and fades over 0.6 seconds, then
 * destroys its own object.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class BubbleComboScoreHandler : BMRecycler {

	public TMPro.TextMeshPro text;

	
	public void SetData(string message){
		
		text.text = message;
		DoDataExchange();
	}

	public void DoDataExchange(){
		
		// Opaque and at half size, so the pop starts from a known state.
		text.color = Color.white;
		gameObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);

		Holoville.HOTween.Sequence NextPosSequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(delegate() {
			Debugger.Assert(this != null, "BubbleComboScoreHandler == null");
			// Unity objects compare equal to null once destroyed, so this skips the destroy if the
			// object is already gone.
			if(this != null)
			Destroy( this.gameObject );
		}));
		
		NextPosSequence.Insert(0f, Holoville.HOTween.HOTween.To(gameObject.transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale",Vector3.one*1.2f).Ease(Holoville.HOTween.EaseType.EaseOutBack)));
		NextPosSequence.Insert(0.15f, Holoville.HOTween.HOTween.To(gameObject.transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale",Vector3.one)));
		// The end point is computed now, 0.5 units above where the text stood when the sequence
		// was built.
		NextPosSequence.Insert(0.3f,Holoville.HOTween.HOTween.To(gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("position",gameObject.transform.position + (Vector3.up*0.5f))));
		NextPosSequence.Insert(0.3f,Holoville.HOTween.HOTween.To(text, 0.3f, new Holoville.HOTween.TweenParms().Prop("color",new Color(1,1,1,0))));

		NextPosSequence.Play();
	}
}
