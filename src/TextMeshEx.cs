/*
 * Counts a TextMeshPro number up or down to a goal one unit at a time, spread over a duration. A
 * new request stops the routine still running from the previous one. TrimToNumber reads the
 * starting value from the displayed text.
 */
using System.Collections;
using UnityEngine;

public class TextMeshEx : MonoBehaviour 
{
	public static TextMeshEx instance;
	private IEnumerator routine;
	private static readonly string NUMBERS = "0123456789";

	void Awake() 
	{
		instance = this;
	}
	
	public void IncreaseNumberWithAnimation(TMPro.TextMeshPro tm, int goal, float duration = 0.5f)
	{
		if(routine != null)
		{
			instance.StopCoroutine(routine);
		}
		
		routine = CoIncreaseNumberWithAnimation(tm, goal, duration);
		instance.StartCoroutine(routine);
	}
	
	IEnumerator CoIncreaseNumberWithAnimation(TMPro.TextMeshPro tm, int goal, float duration)
	{
		int cur = TrimToNumber(tm);
		// The loop body runs only while cur differs from goal, so div is never 0 when it is
		// divided by.
		int div = Mathf.Abs(goal-cur);
		float tick = 0;
		int count = 0;
		int dir = (goal <= cur) ? -1 : 1;
		
		while(cur != goal)
		{
			// Step k is shown once the elapsed time reaches duration/div*k: going from 100 to 110
			// in 0.5 s shows a step every 0.05 s. On a long frame several steps are applied
			// without yielding, so the count catches up.
			while(tick < (duration/div) * count) 
			{
				tick += Time.deltaTime;
				yield return null;
			}
			
			cur += dir;
			// "N0" adds group separators, e.g. 1234 becomes "1,234" in an en-US culture.
			tm.text = cur.ToString("N0");
			count ++;
			
		}
	}

	public int TrimToNumber(TMPro.TextMeshPro tm)
	{		
		int res;
		string r  = string.Empty;
		
		// Keeps only the digits 0–9, so "1,234" reads as 1234 and a minus sign is dropped.
		for (int i = 0; i < tm.text.Length; i++) 
		{
			if (NUMBERS.IndexOf (tm.text[i]) > -1)
			{
				r = r + tm.text[i];
			}
		}			
		
		// No digits at all, or a value too large for int, logs an error and yields 0.
		if (int.TryParse (r, out res)) 
		{
			return res;
		}
		
		Debug.LogError("Error : TrimToNumber");
		
		return 0;
	}	
}
