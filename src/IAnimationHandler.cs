/*
 * Show and hide animation of a popup. Scene runs each as a coroutine and waits for it to end.
 */
using System.Collections;

public interface IAnimationHandler
{
	IEnumerator CoShowAnimation();
	IEnumerator CoHideAnimation();
}
