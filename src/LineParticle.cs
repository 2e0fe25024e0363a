/*
 * Loops each sprite in particleList as a streak that slides from right to left along local x. It
 * uses HOTween sequences that restart themselves on completion until StopAnimation kills them by
 * instance id.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Plugins;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LineParticle : MonoBehaviour
{
	public List<tk2dSprite> particleList = new List<tk2dSprite>();

	float leftX = -22;
	float rightX = 8;

	void OnEnable()
	{
		StartAnimation();
	}
	void OnDisable()
	{
		StopAnimation();
	}

	public void StartAnimation()
	{
		for (int i = 0; i < particleList.Count; i++)
		{
			InitPosition(particleList[i].gameObject);
			StartTween(particleList[i].gameObject, i);
		}
	}

	public void StopAnimation()
	{
		for (int i = 0; i < particleList.Count; i++)
		{
			StopTween(particleList[i].gameObject);
		}
	}

	void InitPosition(GameObject obj)
	{
		obj.transform.localPosition = new Vector3(0, obj.transform.localPosition.y, -0.5f);
	}

	void StopTween(GameObject obj)
	{
		HOTween.Kill(obj.GetInstanceID().ToString());
	}

	void StartTween(GameObject particle,int index)
	{
		particle.transform.localPosition = new Vector3(rightX, particle.transform.localPosition.y, -0.5f);
		// Integer Random.Range excludes its upper bound, so the name ends in 1 to 4.
		particle.GetComponent<tk2dSprite>().spriteName = string.Format("particle_line0{0}", Random.Range(1, 5));

		float sizeX = Random.Range(5f, 15f);
		particle.transform.localScale = new Vector3(sizeX, 1, 1);

		// Staggers the streaks by list position, so index 3 waits 0.3 s, and this wait repeats on
		// every loop.
		float delay = index * 0.1f;
		float time = Random.Range(0.4f, 0.6f);
		// The instance id is what StopTween kills by; on completion StartTween runs again with a
		// new random sprite, width and speed.
		Sequence seq = new Sequence(new SequenceParms().Id(particle.GetInstanceID().ToString()).OnComplete(()=> {
			StartTween(particle, index);
		}));
		seq.Insert(delay, HOTween.To(particle.transform, time, new TweenParms().Prop("localPosition", new Vector3(leftX, particle.transform.localPosition.y, particle.transform.localPosition.z)).Ease(EaseType.Linear)));
		seq.Play();
	}
}
