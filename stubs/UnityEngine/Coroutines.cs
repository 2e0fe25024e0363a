// Stand-in for the Unity engine's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// An operation that finishes later; subclasses override isDone / progress.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;
		public virtual bool isDone => m_done;
		public virtual float progress => m_done ? 1f : m_progress;
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Finish() { m_done = true; m_progress = 1f; completed?.Invoke(this); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool done;
		// What it waits for: a frame number (yield null), a time, the end of a frame, or an object.
		internal int waitFrame;
		internal float waitTime = float.NegativeInfinity;
		internal bool endOfFrame;
		internal object waitObject;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; root = routine; this.methodName = methodName;
			m_stack.Push(routine);
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			World.coroutines.Remove(this);
			foreach (var co in World.coroutines.ToArray())
				if (co.waitObject == this && !co.done) { co.waitObject = null; co.Run(); }
		}

		// Ready to resume in the coroutine phase (endOfFrame false) or the end-of-frame phase.
		internal bool Ready(bool atEndOfFrame)
		{
			if (done || endOfFrame != atEndOfFrame || Time.frameCount < waitFrame || Time.time < waitTime) return false;
			switch (waitObject)
			{
				case null: return true;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				default: return !Waiting(waitObject);
			}
		}

		static bool Waiting(object o)
		{
			var t = o.GetType();
			var p = t.GetProperty("keepWaiting", BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(o);
			p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.PropertyType == typeof(bool)) return !(bool)p.GetValue(o);
			return false;
		}

		internal void Run()
		{
			waitFrame = 0; waitTime = float.NegativeInfinity; endOfFrame = false; waitObject = null;
			while (!done)
			{
				if (m_stack.Count == 0) { Stop(); return; }
				var top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
				if (done) return;
				if (!more) { m_stack.Pop(); continue; }
				if (Wait(top.Current)) return;
			}
		}

		bool Wait(object y)
		{
			switch (y)
			{
				case null: waitFrame = Time.frameCount + 1; return true;
				case WaitForSeconds ws: waitFrame = Time.frameCount + 1; waitTime = Time.time + ws.m_Seconds; return true;
				case WaitForEndOfFrame _:
					endOfFrame = true;
					waitFrame = World.inFrame && World.phase == 0 ? Time.frameCount : Time.frameCount + 1;
					return true;
				case Coroutine c: if (c.done) return false; waitObject = c; return true;
				case AsyncOperation op: if (op.isDone) return false; waitObject = op; return true;
				case IEnumerator e: m_stack.Push(e); return false;
				case YieldInstruction _: waitFrame = Time.frameCount + 1; return true;
				default:
					if (y is string || y.GetType().IsPrimitive || !Waiting(y)) { waitFrame = Time.frameCount + 1; return true; }
					waitObject = y; return true;
			}
		}
	}
}
