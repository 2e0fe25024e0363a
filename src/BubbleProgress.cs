/*
 * Drives a score bar with star markers at the level's score thresholds. Init completes this
 * instance's star tweens, empties the bar and places each star along the bar's width in proportion
 * to its threshold over the last one. SetProgress fills the bar relative to the last threshold,
 * animates each star once when its threshold is first reached and writes the star count into
 * scoreInfo. The stars, starEffects, starEffectRoots and starParticle arrays are indexed together,
 * and scores needs at least as many entries as stars.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class BubbleProgress : MonoBehaviour {
	public tk2dProgress scoreProgress;
	public tk2dSprite[] stars;
	public tk2dSprite[] starEffects;
	public GameObject[] starEffectRoots;
	public ParticleSystem[] starParticle;
	
	private Bounds bound;
	private int[] scores = new int[3];
	
	public void Init(int[] _scores)
	{
		// A null or empty array leaves the previous thresholds in place.
		if(_scores == null || _scores.Length <= 0) return;
		
		HOTween.Complete(GetInstanceID().ToString());
		
		// Starting from a zero-size box at the bar's position and adding the renderer bounds gives
		// the bar's full width.
		bound = new Bounds(scoreProgress.transform.position, Vector3.zero);
		bound.Encapsulate(scoreProgress.GetComponent<Renderer>().bounds);
		
		scoreProgress.Percent = 0;
		
		scores = _scores;
		
		for(int i = 0; i < stars.Length; i++)
		{
			stars[i].spriteName = "bg_star-play";
			starEffectRoots[i].transform.localPosition = new Vector3(0, -8, -3);
			starEffects[i].gameObject.SetActive(false);
			starParticle[i].Stop();
			Vector3 pos = stars[i].transform.localPosition;
			
			// A zero last threshold would divide by zero, so every star is put at the left edge.
			if(scores[scores.Length - 1] == 0f)
			{
				pos.x = -(bound.size.x / 2);
			}
			else
			{
				// Scores {1000,2000,4000} with width 8 give x = -2, 0 and 4.
				pos.x = -(bound.size.x / 2) + ((float)(scores[i]) / (float)(scores[scores.Length - 1])) * bound.size.x;
			}
			
			stars[i].gameObject.transform.localPosition = pos;
		}
	}
	
	public void SetProgress(ScoreInfo scoreInfo)
	{		
		int score = scoreInfo.score;
		scoreProgress.Percent = ((float)score / (float)scores[scores.Length - 1]) * 100;
		
		for(int i = 0; i < stars.Length; i++)
		{
			// An active effect marks a star already awarded; Init deactivates it again. Checking
			// in ascending order leaves star as the highest threshold reached: score 2500 against
			// {1000,2000,4000} gives 2.
			if(score >= scores[i])
			{
				if(!starEffects[i].gameObject.activeSelf)
				{
					AnimationStar(i);
				}
				
				scoreInfo.star = i + 1;
			}
		}
	}
	
	/// <summary>
	/// The effect pops in and fades in over 0.5s, then over the next 0.5s flies through a point 1
	/// right and 0.5 down onto its star, shrinking to 0.3 and spinning one full turn; the sequence
	/// id lets Init complete it.
	/// </summary>
	private void AnimationStar(int index)
	{
		BMSoundHelper.Play(string.Format("play_star{0}", index + 1));
		starEffects[index].gameObject.SetActive(true);
		
		starEffects[index].transform.localScale = Vector3.zero;
		starEffects[index].color = new Color(1, 1, 1, 0);
		
		Sequence hSequence = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(delegate {
			BMSoundHelper.Play("play_progress");
			starParticle[index].Play();
		}));
		hSequence.Insert(0f, HOTween.To(starEffects[index].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce)));
		hSequence.Insert(0f, HOTween.To(starEffects[index], 0.5f, new TweenParms().Prop("color", new Color(1, 1, 1, 1))));
		
		Vector3[] paths = new Vector3[3];
		paths[0] = starEffects[index].transform.position;
		paths[1] = new Vector3(starEffects[index].transform.position.x + 1f, starEffects[index].transform.position.y - 0.5f, starEffects[index].transform.position.z);
		paths[2] = stars[index].transform.position + Vector3.back * 1;
		
		TweenParms hSubParms = new TweenParms().Prop("position", new PlugVector3Path(paths, PathType.Linear));
		hSequence.Insert(0.5f, HOTween.To(starEffectRoots[index].transform, 0.5f, hSubParms));
		
		hSequence.Insert(0.5f, HOTween.To(starEffects[index].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one * 0.3f)));
		hSequence.Insert(0.5f, HOTween.To(starEffects[index].transform, 0.5f, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, -360), EaseType.Linear, true).Beyond360())));
		
		hSequence.Play();
	}
}
