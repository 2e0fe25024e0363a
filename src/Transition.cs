/*
 * A scene change in two halves, run by Scene one after the other with half of SceneChangeTime each.
 * TranslateOut covers the current scene and leaves it; TranslateIn enters the next scene and uncovers
 * it. They alone call Scene's OnWillLeaveScene / OnDidLeaveScene and OnWillEnterScene /
 * OnDidEnterScene. CoTransitionOut and CoTransitionIn are the covering and uncovering effects, which a
 * subclass draws; this base just waits.
 */
using System.Collections;
using UnityEngine;

public abstract class Transition
{
	public abstract string Name { get; }

	public virtual IEnumerator TranslateOut(float sec, GameObject nextScene)
	{
		Scene.OnWillLeaveScene();
		yield return TaskManager.StartCoroutine(CoTransitionOut(sec));
		Scene.OnDidLeaveScene(nextScene);
	}

	public virtual IEnumerator TranslateIn(float sec, object param)
	{
		Scene.OnWillEnterScene(param);
		yield return TaskManager.StartCoroutine(CoTransitionIn(sec));
		Scene.OnDidEnterScene();
	}

	public virtual IEnumerator CoTransitionOut(float sec)
	{
		yield return new WaitForSeconds(sec);
	}

	public virtual IEnumerator CoTransitionIn(float sec)
	{
		yield return new WaitForSeconds(sec);
	}
}
