/*
 * Makes a widget from the prefab named after its component type (Resources "BubbleHandler" for
 * BubbleHandler). The caller parents and places it.
 */
using UnityEngine;

public static class Widget
{
	public static T Create<T>() where T : Component
	{
		var prefab = Resources.Load<GameObject>(typeof(T).Name);
		PriveLio.Diagnostics.Debugger.Assert(prefab != null, "Widget prefab not found - " + typeof(T).Name);
		return ((GameObject)Object.Instantiate(prefab)).GetComponent<T>();
	}
}
