/*
 * Shows progress toward an event reward: icons and amounts for two reward slots, a "done/total"
 * text and a progress bar, driven by a completion count stored in PlayerPrefs. InitProgress draws
 * the stored state at once, while AniProgress draws an earlier state and then counts up to the
 * stored value in a coroutine. Both set eventCompleteCount before calling Init, which reads it.
 */
using UnityEngine;
using System.Collections;

using TMPro;

public class EventProgress : MonoBehaviour {

	public TextMeshPro completeCountText;		
	public tk2dProgress progress;
	public tk2dSprite[] itemIcons;
	public TextMeshPro[] itemCounts;
	
	int eventCompleteCount;
	int totalCount;

	void Init ()
	{
		var specialRewards = new SpecialReward[2];
		specialRewards[0] = SpecialEvent.GetRandomReward (0);
		specialRewards[1] = SpecialEvent.GetRandomReward (1);
		
		// The goal is the second reward's needCount; the first reward's needCount is not used
		// here.
		totalCount = specialRewards[1].needCount;
		
		for(int i=0; i<specialRewards.Length; ++i)
		{
			itemIcons[i].spriteName = SpecialEvent.GetItemSpriteName (specialRewards[i].missionReward);
			// An icon whose reward was already received is dimmed to grey.
			itemIcons[i].color = SpecialEvent.IsRewardReceived (i) ? new Color(0.7f, 0.7f, 0.7f, 1f) : new Color(1f, 1f, 1f, 1f) ;
			itemCounts[i].text = string.Format ("{0}", specialRewards[i].rewardCount);
		}
		
		if(eventCompleteCount >= totalCount)
		{
			completeCountText.text = "COMPLETE!";
			progress.color = new Color(0.7f, 0.7f, 0.7f, 1f);
		}
		else
		{
			completeCountText.text = string.Format ("{0}/{1}", eventCompleteCount, totalCount);
			progress.color = Color.white;
		}
		
		// The bar is scaled to 96 so it is never full before the goal, and it snaps to 100 at the
		// goal. For example, 3 of 10 gives 28.8, and 10 of 10 gives 100.
		float percent = (float)eventCompleteCount/(float)totalCount * 96f;

		progress.Percent = percent >= 96f ? 100f : percent;
	}
	
	public void InitProgress()
	{
		eventCompleteCount = PlayerPrefs.GetInt ("EventCompleteCount", 0);
		Init ();
	}
	
	public void AniProgress()
	{
		var episode = DataContainer<Data.Root>.Data.currentPackage;
		// The number of steps to animate is the current package's index plus 5. Index 2 gives 7,
		// and a package that is not found gives -1 + 5 = 4.
		int eventBubbleCount = System.Array.FindIndex(DataContainer<Data.Root>.Data.packages, x=>x == episode)+1+ 4; 
		
		// Starting that many steps below the stored count makes the coroutine end exactly at the
		// stored value.
		eventCompleteCount = PlayerPrefs.GetInt ("EventCompleteCount", 0) - eventBubbleCount;
		Init ();
		StartCoroutine(CoAniProgress(eventBubbleCount));
	}
	
	IEnumerator CoAniProgress(int eventBubbleCount)
	{
		yield return new WaitForSeconds(.5f);
	
		float time = 0f;
		int count = 0;
		
		while(count < eventBubbleCount)
		{
			// Step k waits until the accumulated time passes 0.5/n*k, which spreads the steps over
			// about half a second. With n = 5 the thresholds are 0, 0.1, 0.2, 0.3 and 0.4, and the
			// first step still waits at least one frame.
			while(time <= .5f/eventBubbleCount * count)
			{
				time += Time.deltaTime;
				yield return null;
			}
			
			++eventCompleteCount;
			++count;
			completeCountText.text = string.Format ("{0}/{1}", eventCompleteCount, totalCount);
			
			// progress
			float percent = (float)eventCompleteCount/(float)totalCount * 96f;
			progress.Percent = percent >= 96f ? 100f : percent;
			
			// 이벤트 끝
			if(eventCompleteCount >= totalCount)
			{
				completeCountText.text = "COMPLETE!";
				// Here the bar fades to grey over 0.2s, while Init sets the same grey instantly.
				Holoville.HOTween.HOTween.To(progress, 0.2f,new Holoville.HOTween.TweenParms().Prop("color",new Color(0.7f, 0.7f, 0.7f, 1f)));	
			}
		}
	}
}
