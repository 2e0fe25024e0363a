/*
 * Runs coroutines and delayed actions for code that has no MonoBehaviour of its own (static classes,
 * objects about to be deactivated). They run on one hidden runner object, kept across scene loads
 * and made again when it has been destroyed.
 */
using System;
using System.Collections;
using UnityEngine;

public static class TaskManager
{
	class Runner : MonoBehaviour { }

	static Runner runner;

	static Runner Instance
	{
		get
		{
			if (runner == null)
			{
				var go = new GameObject("TaskManager");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			return runner;
		}
	}

	/// <summary>
	/// The returned Coroutine can be yielded by another coroutine to wait for this one.
	/// </summary>
	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		return Instance.StartCoroutine(routine);
	}

	public static void DoNextFrame(Action action, int frames = 1)
	{
		Instance.StartCoroutine(CoDoNextFrame(action, frames));
	}

	public static void DoSecondsAfter(Action action, float seconds)
	{
		Instance.StartCoroutine(CoDoSecondsAfter(action, seconds));
	}

	static IEnumerator CoDoNextFrame(Action action, int frames)
	{
		for (int i = 0; i < frames; ++i)
			yield return null;
		action();
	}

	static IEnumerator CoDoSecondsAfter(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
