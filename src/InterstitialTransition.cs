/*
 * A fade that shows the interstitial ad set by SetCond while the screen is covered: the entry ad of
 * the next scene or the exit ad of the current one, by the zone of that scene's name. With no scene to
 * leave, the ad comes before the next scene enters. Scene shares one instance and sets it before each
 * change.
 */
using System.Collections;

public class InterstitialTransition : FadeTransition
{
	string sceneName;
	bool isEnter;
	bool hasShown;

	public override string Name { get { return "Interstitial"; } }

	public void SetCond(string sceneName, bool isEnter)
	{
		this.sceneName = sceneName;
		this.isEnter = isEnter;
		hasShown = false;
	}

	public override IEnumerator CoTransitionOut(float sec)
	{
		yield return TaskManager.StartCoroutine(base.CoTransitionOut(sec));
		yield return TaskManager.StartCoroutine(CoShowInterstitial());
	}

	public override IEnumerator TranslateIn(float sec, object param)
	{
		yield return TaskManager.StartCoroutine(CoShowInterstitial());
		yield return TaskManager.StartCoroutine(base.TranslateIn(sec, param));
	}

	// Waits until the ad closes; shows nothing without an ad zone for the scene.
	IEnumerator CoShowInterstitial()
	{
		if (hasShown || PriveLio.Context.AdManager.Config == null || PriveLio.Context.AdManager.Config.GetZoneByCondition(sceneName, isEnter) == null)
			yield break;
		hasShown = true;
		bool closed = false;
		PriveLio.Context.AdManager.ShowInterstitial(sceneName, false, success => closed = true);
		while (!closed)
			yield return null;
	}
}
