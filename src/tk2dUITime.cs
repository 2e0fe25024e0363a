/*
 * Supplies a UI frame delta that ignores Time.timeScale, so UI motion keeps running while game
 * time is slowed or paused. Init must run once before the first Update, and Update once per frame,
 * since both share lastRealTime to measure real time between calls.
 */
using UnityEngine;


public static class tk2dUITime
{	
	private static double lastRealTime = 0;
	private static float _deltaTime = 1.0f / 60.0f;
	public static float deltaTime { get { return _deltaTime; } }

	// This needs to be called once on init
	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime; // just return a big value, it's not going to get used at this point!
	}
	
	// Call at the start of every frame
	public static void Update()
	{
		float realTime = Time.realtimeSinceStartup;
		
		if (Time.timeScale < 0.001f)
		{
			// if timescale is very small (ie. less than 0.001) then effectively we are paused
			// in which case, we return the maximum deltaTime we allow our UI components to
			// deal with. Otherwise, it will explode.
			_deltaTime = Mathf.Min(1.0f / 15.0f, realTime - (float)lastRealTime);
		}
		else
		{
			// divide by timeScale, otherwise the value will be dulled by whatever
			// scaling is being applied to the normal game time
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = realTime;
	}
}
