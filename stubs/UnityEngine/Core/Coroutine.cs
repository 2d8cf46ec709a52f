// Stand-in for UnityEngine's Coroutine and yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	// Runs as a nested routine: the coroutine waits while keepWaiting is true, checked once a frame.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private double until = -1;

		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			get
			{
				// Time.realtime here advances by one fixed frame step per Step, so this wait
				// counts simulated frames, unlike Unity's, which follows the wall clock.
				if (until < 0) until = Time.realtime + waitTime;
				if (Time.realtime < until - Time.Epsilon) return true;
				until = -1;
				return false;
			}
		}

		public override void Reset()
		{
			until = -1;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Routine }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Wait wait;
		internal double waitUntil;
		internal Coroutine waitFor;
		// The frame in which the routine last ran; a frame wait resumes in a later frame.
		internal int lastFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			this.owner = owner;
			this.root = root;
			stack.Push(root);
		}

		// Whether the frame pass (after Update) should resume this routine now.
		internal bool ReadyInFramePass()
		{
			if (done || lastFrame == Time.frameCount) return false;
			switch (wait)
			{
				case Wait.Frame: return true;
				case Wait.Seconds: return Time.timeD >= waitUntil - Time.Epsilon;
				case Wait.Routine: return waitFor.done;
				default: return false;
			}
		}

		// Runs the routine up to its next yield.
		internal void Advance()
		{
			lastFrame = Time.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y == null)
				{
					wait = Wait.Frame;
					return;
				}
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null)
				{
					wait = Wait.Seconds;
					waitUntil = Time.timeD + ws.seconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
					return;
				}
				if (y is WaitForFixedUpdate)
				{
					wait = Wait.FixedUpdate;
					return;
				}
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (other.done) continue;
					wait = Wait.Routine;
					waitFor = other;
					return;
				}
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				wait = Wait.Frame;
				return;
			}
		}

		internal void Stop()
		{
			if (done) return;
			done = true;
			owner.coroutines.Remove(this);
		}
	}
}
