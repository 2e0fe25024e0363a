/*
 * Spins its own transform without end while enabled, and on a cycle fades two arrow sprites in and
 * out. Update waits one idle second, then StartShine fades the arrows in over 1s, holds them and
 * fades them out from 5s to 6s; its completion clears the timer and flag so the cycle repeats.
 * StopAnimation sets the flag so Update never restarts and fades the arrows out; StartAnimation
 * resumes the cycle. Both sequences share one id, so each kills the other before starting.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class ChangeShine : MonoBehaviour
{
	public tk2dSprite arrow1;
	public tk2dSprite arrow2;

	private float time = 0f;
	public bool isAnimation = false;
	
	private void OnEnable()
	{
		// Started by name so OnDisable can stop it by name.
		StartCoroutine("CoAnimateShine");
		
		arrow1.color = new Color(1, 1, 1, 0);
		arrow2.color = new Color(1, 1, 1, 0);
		
		StopShine();
	}

	private void OnDisable()
	{
		StopCoroutine("CoAnimateShine");
	}
	
	private void Update()
	{
		// Time exactly 1 still takes the first branch, so the shine begins on the frame after it
		// passes 1.
		if(!isAnimation && time <= 1f)
		{
			time += Time.deltaTime;
		}
		else if(!isAnimation && time >= 1f)
		{
			StartShine();
			isAnimation = true;
		}
	}
	
	public void StartAnimation()
	{
		time = 0f;
		isAnimation = false;
	}
	
	public void StopAnimation()
	{
		isAnimation = true;
		StopShine();
	}
	
	private void StartShine()
	{	
		HOTween.Kill(GetInstanceID().ToString());
		Sequence hSequence = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(delegate {
			time = 0f;
			isAnimation = false;
		}));
		
		hSequence.Insert(0f, HOTween.To(arrow1, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear)));
		hSequence.Insert(0f, HOTween.To(arrow2, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear)));

		hSequence.Insert(5f, HOTween.To(arrow1, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		hSequence.Insert(5f, HOTween.To(arrow2, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		
		hSequence.Play();
	}
	
	private void StopShine()
	{
		HOTween.Kill(GetInstanceID().ToString());
		Sequence hSequence = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(delegate {
			// Leaves isAnimation unchanged, so after StopAnimation the cycle stays stopped until
			// StartAnimation.
			time = 0f;
		}));
		
		hSequence.Insert(0f, HOTween.To(arrow1, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		hSequence.Insert(0f, HOTween.To(arrow2, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear)));
		
		hSequence.Play();
	}
	
	IEnumerator CoAnimateShine()
	{
		float duration = 2f;

		// Each pass turns -180 degrees relative over 2s and waits for it, one full turn every 4s.
		while(gameObject.activeSelf)
		{
			TweenParms parm = new TweenParms();
			parm.Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, -180), EaseType.Linear, true).Beyond360());
			yield return StartCoroutine(HOTween.To(transform, duration, parm).WaitForCompletion());
		}
	}
	
}
