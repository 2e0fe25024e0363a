/*
 * Fades the screen to black over the leaving half and back over the entering half (GUISceneFader).
 * The default transition.
 */
using System.Collections;
using UnityEngine;

public class FadeTransition : Transition
{
	public override string Name { get { return "Fade"; } }

	public override IEnumerator CoTransitionOut(float sec)
	{
		GUISceneFader.FadeOut(sec, 1f);
		yield return new WaitForSeconds(sec);
	}

	public override IEnumerator CoTransitionIn(float sec)
	{
		GUISceneFader.FadeIn(sec);
		yield return new WaitForSeconds(sec);
	}
}
