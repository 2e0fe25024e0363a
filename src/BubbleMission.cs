/*
 * Shows the level's clear goal as an icon with a "done/needed" counter, and flies an icon from
 * each popped mission bubble to it. Init picks the icon and target from the clear condition, hides
 * the whole object for the all-burst goal, resets the counter and discards icons and landed babies
 * left from an earlier run. SetMission bumps a stored pop record at once, but count and the text
 * change only when that icon's flight tween completes, so the counter trails the pop by about a
 * second. LandingBaby places pooled babies that baby pops later cheer and that Clear flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using PriveLio.Diagnostics;

public class BubbleMission : MonoBehaviour
{
	public tk2dSprite missionSprite;
	public TMPro.TextMeshPro missionText;
	
	private Data.ClearCondition clearCondition;
	/// <summary>
	/// Number of icons that have finished their flight, not the number of pops; reset to zero only
	/// in Init.
	/// </summary>
	private int count = 0;
	
	/// <summary>
	/// Icons stay listed after their tween destroys them, so Init must skip entries that Unity now
	/// reports as null.
	/// </summary>
	private List<MissionIconHandler> missionIcons = new List<MissionIconHandler>();
	private List<LandingBabyHandler> landingBabys = new List<LandingBabyHandler>();
	
	public ParticleSystem starParticle;
	
	public void Init(Data.ClearCondition _clearCondition)
	{
        clearCondition = _clearCondition;
		
        count = 0;
		
        // The first true flag wins, in this order; if none is set, the active state and text stay
        // as they were. The wolf goal's target is always 1.
        if(clearCondition.isAllBurst)
        {
            gameObject.SetActive(false);
        }
        else if(clearCondition.isGetBaby)
        {
            gameObject.SetActive(true);
            missionSprite.spriteName = "icon_baby";
            missionText.text = string.Format("{0}/{1}", count, clearCondition.getBabyCount);
        }
        else if(clearCondition.isGetCarrot)
        {
            gameObject.SetActive(true);
            missionSprite.spriteName = "icon_goal_carrots";
            missionText.text = string.Format("{0}/{1}", count, clearCondition.getCarrotCount);
        }
        else if(clearCondition.isKillWolf)
        {
            gameObject.SetActive(true);
            missionSprite.spriteName = "icon_goal_wolf";
            missionText.text = string.Format("{0}/{1}", count, 1);
        }
		
		// Cleanup runs for every condition, including the hidden all-burst case.
		InitClearMissionIcons();
		InitClearLandingBabys();
	}
	
	private void InitClearMissionIcons()
	{
		for(int i = 0; i < missionIcons.Count; i++)
		{
			if(missionIcons[i] != null)
			{
				Destroy(missionIcons[i].gameObject);	
			}
		}
		
		missionIcons.Clear();
	}
	
	private void InitClearLandingBabys()
	{
		for(int i = 0; i < landingBabys.Count; i++)
		{
			if(landingBabys[i] != null)
			{
				// Babies came from BMPool.GetItem, so they go back to the pool instead of being
				// destroyed.
				BMPool.Abandon(landingBabys[i].gameObject);
			}
		}
		
		landingBabys.Clear();
	}
	
	public void SetMission(BubbleHandler bubble)
	{
		// The all-burst goal has no counter, so no icon is spawned.
		if(clearCondition.isAllBurst) return;
		
		MissionIconHandler missionIcon = Widget.Create<MissionIconHandler>();
		missionIcon.transform.parent = transform;
		missionIcon.transform.position = bubble.transform.position;
		missionIcon.transform.localScale = Vector3.one * Coordinate.sizeX;
		missionIcon.name = "missionIcon";
		missionIcons.Add(missionIcon);

		// Baby, Carrot and Wolf bubbles pick the icon; any other type still flies, but with the
		// prefab's default sprite and no record update.
		if(bubble.bubbleInfo.t == BubbleType.Baby)
		{
			missionIcon.sprite.spriteName = "icon_baby";
			DataContainer<Data.Root>.Data.userdata.record.BubblePopBabyCount++;	
		}
		else if(bubble.bubbleInfo.t == BubbleType.Carrot)
		{
			BMSoundHelper.Play("mission_carrot");
			missionIcon.sprite.spriteName = "icon_goal_carrots";
			DataContainer<Data.Root>.Data.userdata.record.BubblePopCarrotCount++;
		}
		else if(bubble.bubbleInfo.t == BubbleType.Wolf)
		{
			missionIcon.sprite.spriteName = "icon_goal_wolf";
			DataContainer<Data.Root>.Data.userdata.record.BubblePopWolfCount++;
		}
		
		
		Vector3[] paths = new Vector3[3];
		// Both ends sit 10 units toward negative z from the bubble and the goal sprite.
		Vector3 startPos = bubble.transform.position + Vector3.back * 10;
		Vector3 endPos = missionSprite.transform.position + Vector3.back * 10;
		paths[0] = startPos;
		// The middle point dips 2 units down with a random x within 2 units and another -10 on z;
		// a bubble at (1,5,0) gives start (1,5,-10) and middle (-1 to 3, 3, -20).
		paths[1] = new Vector3(UnityEngine.Random.Range(startPos.x - 2f, startPos.x + 2f), startPos.y - 2f, startPos.z) + Vector3.back * 10;
		paths[2] = endPos;
		
		// The sequence ends with the path tween, so the goal's particle bursts as the icon
		// arrives.
		Sequence hSequence = new Sequence(new SequenceParms().OnComplete(delegate {
			starParticle.Play();
		}));
		
		TweenParms hParms = new TweenParms().Prop("position", new PlugVector3Path(paths, PathType.Linear)).Ease(EaseType.EaseInOutSine)
			.OnComplete(delegate{	
                BMSoundHelper.Play("mission_comp");
			    count++;
				Debugger.Assert(missionIcon != null, "SetMission missionIcon == null");
				if(missionIcon != null) Destroy(missionIcon.gameObject);
							
				if(clearCondition.isGetBaby)
				{
				    missionText.text = string.Format("{0}/{1}", count, clearCondition.getBabyCount);
				}
				else if(clearCondition.isGetCarrot)
				{
				    missionText.text = string.Format("{0}/{1}", count, clearCondition.getCarrotCount);
				}
				else if(clearCondition.isKillWolf)
				{
				    missionText.text = string.Format("{0}/{1}", count, 1);
				}
		});
		
		// With duration 1.0 the icon grows to scale 3 over 0-0.5s and shrinks to 1 over 0.5-1.0s
		// while moving along the path; these scales are absolute, not multiples of
		// Coordinate.sizeX.
		float duration = UnityEngine.Random.Range(0.9f, 1.1f);
		hSequence.Insert(0f, HOTween.To(missionIcon.transform, duration / 2, new TweenParms().Prop("localScale", Vector3.one * 3)));
		hSequence.Insert(duration / 2, HOTween.To(missionIcon.transform, duration / 2, new TweenParms().Prop("localScale", Vector3.one)));
		hSequence.Insert(0f, HOTween.To(missionIcon.transform, duration, hParms));

		hSequence.Play();
		
		// Every baby landed so far reacts to each new baby pop.
		if(bubble.bubbleInfo.t == BubbleType.Baby)
		{
			LandingHappy();
		}
	}
	
	public void LandingBaby(BubbleHandler bubble, GameObject babyPosition)
	{
		StartCoroutine(CoLandingBaby(bubble, babyPosition));
	}
	
	IEnumerator CoLandingBaby(BubbleHandler bubble, GameObject babyPosition)
	{
		// Waits for the bubble's effect time so the baby appears after the pop effect.
		yield return new WaitForSeconds(bubble.effectTime);
		
		BMSoundHelper.Play("mission_baby");
        var pos = bubble.transform.position + Vector3.back * 10;
        // Parented under the target position but placed at the bubble, so it starts where the
        // bubble was.
        var landingBaby = BMPool.GetItem<LandingBabyHandler>("LandingBaby", babyPosition.transform);
        landingBaby.transform.position = pos;
        landingBaby.transform.localScale = Vector3.one * Coordinate.sizeX;
        landingBabys.Add(landingBaby);
        landingBaby.Play(babyPosition);
	}
	
	private void LandingHappy()
	{
		// Coroutines run on this component, so they stop if this object is deactivated.
		for(int i = 0; i < landingBabys.Count; i++)
		{
			StartCoroutine(landingBabys[i].CoHappy());
		}
	}
	
	public void Clear()
	{
	    // Only flags the babies; they stay listed and pooled until the next Init.
	    for(int i = 0; i < landingBabys.Count; i++)
		{
		    landingBabys[i].IsClear = true;
		}
	}
}
