/*
 * Runs a coroutine and anything it yields, nested to any depth, one step per frame using an
 * explicit stack, then raises onComplete. Web downloads yielded as WWW become waits that finish
 * when the download is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tasks
{
	public class SingleTask : IEnumerable
	{
		/// <summary>
		/// Cleared after a full run, so enumerating again goes straight to onComplete.
		/// </summary>
		private IEnumerator _enumerator;
		public SingleTask(IEnumerator enumerator)
		{
			_enumerator = enumerator;
		}

		private class WWWEnumerator : IEnumerator
		{
			WWW _www;
			public WWWEnumerator(WWW www)
			{
				_www = www;
			}

			public object Current {
				get {
					return null;
				}
			}

			public bool MoveNext() {
				// Stays on the stack while the download is pending, so the outer sequence waits.
				return !_www.isDone;
			}

			public void Reset()
			{
			}

		}

		public event Action onComplete;
		/// <summary>
		/// Only the top enumerator advances each frame: yields of nested sequences or WWW are
		/// pushed, and finished ones are popped. Example: A yields B, so B is pushed and runs until
		/// done, then A resumes.
		/// </summary>
		public IEnumerator GetEnumerator() {
			if(_enumerator != null) {
				Stack<IEnumerator> stack = new Stack<IEnumerator>();
				IEnumerator now = _enumerator;
				stack.Push(now);

				while (stack.Count > 0) {
					now = stack.Peek();
					if(now.MoveNext()) {
						// Null, self-references and other values push nothing, so they act as a
						// one-frame wait.
						if(now.Current != now && !(now.Current == null)) {
							if(now.Current is IEnumerable) {
								stack.Push((now.Current as IEnumerable).GetEnumerator());
							}
							else if(now.Current is IEnumerator) {
								stack.Push(now.Current as IEnumerator);
							}
							else if(now.Current is WWW) {
								stack.Push(new WWWEnumerator(now.Current as WWW));
							}
						}
					}
					else {
						stack.Pop();
					}
					// Every step, including a pop, costs one frame.
					yield return null;
				}
				_enumerator = null;
			}

			if(onComplete != null) {
				onComplete();
			}
		}
	}
}
