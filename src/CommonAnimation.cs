/*
 * Runs an endless HOTween pulse of a tk2dSprite's alpha from 1 down to 0.3 and back, each half
 * lasting gapTime seconds; the sequence id is the sprite's instance ID string, which is how the
 * stop method finds and kills it.
 */
using Holoville.HOTween;

public static class CommonAnimation {
	public static void StartFadeInOutAnimation(tk2dSprite obj, float gapTime = 1f)
	{
		obj.color = new UnityEngine.Color (1f, 1f, 1f, 1f);

		Sequence mySequence = new Sequence(new SequenceParms().Loops(-1).Id(obj.GetInstanceID().ToString()));
		mySequence.Insert (0, HOTween.To(obj, gapTime, "color", new UnityEngine.Color(1f, 1f, 1f, 0.3f)));
		mySequence.Insert (gapTime, HOTween.To(obj, gapTime, "color", new UnityEngine.Color(1f, 1f, 1f, 1f)));
		mySequence.Play();
	}

	public static void StopFadeInOutAnimation(tk2dSprite obj)
	{
		HOTween.Kill (obj.GetInstanceID ().ToString ());
	}
}
