/*
 * GameObject helpers of the platform layer.
 */
using UnityEngine;

namespace PriveLio
{
	public static class GameObjectExt
	{
		/// <summary>
		/// A new object named after T carrying a T, not part of any scene, kept across scene loads.
		/// </summary>
		public static T CreateTemporaryGameObjectWithComponent<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			Object.DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}
	}
}
