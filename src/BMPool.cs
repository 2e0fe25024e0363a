/*
 * Pools of BMRecycler items by prefab name (the Resources prefab of that name). GetItem reuses an
 * item that was given back (Release/Abandon) or makes a new one; items that destroyed themselves
 * instead are dropped from the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

public static class BMPool
{
	static Dictionary<string, List<BMRecycler>> pools = new Dictionary<string, List<BMRecycler>>();

	static List<BMRecycler> GetPool(string name)
	{
		List<BMRecycler> pool;
		if (!pools.TryGetValue(name, out pool))
			pools[name] = pool = new List<BMRecycler>();
		pool.RemoveAll(item => item == null);
		return pool;
	}

	static BMRecycler Create(string name, List<BMRecycler> pool)
	{
		var prefab = Resources.Load<GameObject>(name);
		Debugger.Assert(prefab != null, "BMPool prefab not found - " + name);
		var item = ((GameObject)Object.Instantiate(prefab)).GetComponent<BMRecycler>();
		Debugger.Assert(item != null, "BMPool prefab has no BMRecycler - " + name);
		item.name = name;
		pool.Add(item);
		return item;
	}

	/// <summary>
	/// Makes items until the pool holds count of them, each put away inactive.
	/// </summary>
	public static void WarmUpItem(string name, int count)
	{
		var pool = GetPool(name);
		while (pool.Count < count)
			Create(name, pool).Release();
	}

	/// <summary>
	/// An active item under parent, keeping the prefab's local transform on first use.
	/// </summary>
	public static T GetItem<T>(string name, Transform parent) where T : BMRecycler
	{
		var pool = GetPool(name);
		var item = pool.Find(i => i.IsPrepared) ?? Create(name, pool);
		item.transform.SetParent(parent, false);
		item.Reset();
		return (T)item;
	}

	public static void Abandon(GameObject go)
	{
		go.GetComponent<BMRecycler>().Release();
	}

	/// <summary>
	/// Forgets every pool, destroying the items put away.
	/// </summary>
	public static void Clear()
	{
		foreach (var pool in pools.Values)
		{
			foreach (var item in pool)
			{
				if (item != null && item.IsPrepared)
					Object.Destroy(item.gameObject);
			}
		}
		pools.Clear();
	}
}
