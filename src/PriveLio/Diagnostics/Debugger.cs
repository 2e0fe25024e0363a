/*
 * Logging and asserts. A failed assert logs an error and goes on: callers guard themselves after it.
 * Log is printed only while EnableLocalLog is on; warnings and errors always are.
 */
using System.Reflection;
using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		public static bool EnableLocalLog = true;

		public static void Assert(bool condition)
		{
			Assert(condition, "Assertion failed");
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				Debug.LogError("[Assert] " + message);
		}

		/// <summary>
		/// Checks that the handler exists and that every object reference the inspector shows on it
		/// (public or [SerializeField], not [HideInInspector]) is set, logging an error for each one
		/// that is not.
		/// </summary>
		public static void AssertInspector(MonoBehaviour handler)
		{
			Assert(handler != null, "Handler not found");
			if (handler == null)
				return;

			for (var type = handler.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Object).IsAssignableFrom(field.FieldType)) continue;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
					if (field.IsDefined(typeof(HideInInspector), true) || field.IsNotSerialized) continue;
					if ((field.GetValue(handler) as Object) == null)
						Debug.LogError("[AssertInspector] " + handler.GetType().Name + "." + field.Name + " is not set - " + handler.name);
				}
			}
		}

		public static void Log(object message)
		{
			if (EnableLocalLog)
				Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			Debug.LogError(message);
		}
	}
}
