/*
 * One live instance of T per game. Instance is the awake instance or, before any Awake has run, the
 * one found in the scene; null when there is none. A second instance destroys itself in Awake and
 * its IsValid() is false.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<T>();
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (instance == null)
			instance = this as T;
		else if (instance != this)
			Destroy(gameObject);
	}

	public bool IsValid()
	{
		return instance == this;
	}
}
