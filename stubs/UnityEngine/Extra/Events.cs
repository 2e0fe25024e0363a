// Stand-in for Unity's UnityEngine.Events (UnityAction delegates and UnityEvent, UnityEvent<T0>):
// runtime listeners only, called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> calls = new List<Delegate>();

		protected void Add(Delegate d) { if (d != null) calls.Add(d); }

		protected void Remove(Delegate d) { calls.Remove(d); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (UnityAction a in calls.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
		}
	}
}
