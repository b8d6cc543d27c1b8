// Stand-in for UnityEngine's Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation, and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity also has WaitForFixedUpdate, WaitForSecondsRealtime, WaitUntil and WaitWhile, but this
	/// stub defines none of them.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	/// <summary>
	/// Unlike Unity's AsyncOperation, this stub has no completed event and no priority.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		enum Wait { NextFrame, Seconds, EndOfFrame, Child, Poll }

		static readonly List<Coroutine> running = new List<Coroutine>();

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		Coroutine waiter;
		Wait wait;
		object waitOn;
		double resumeAt;
		int frame;

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			owner.coroutines.Add(c);
			running.Add(c);
			c.Step();
			return c;
		}

		void Step()
		{
			if (done) return;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				EngineHost.Report(e);
				more = false;
			}
			if (done) return;
			if (!more)
			{
				Finish();
				return;
			}
			object y = routine.Current;
			frame = Time.frameCount;
			waitOn = y;
			switch (y)
			{
				case WaitForSeconds w:
					wait = Wait.Seconds;
					resumeAt = Time.timeExact + w.seconds;
					break;
				case WaitForEndOfFrame _:
					wait = Wait.EndOfFrame;
					break;
				case Coroutine child:
					WaitFor(child);
					break;
				case CustomYieldInstruction _:
				case AsyncOperation _:
					wait = Wait.Poll;
					break;
				case IEnumerator nested:
					WaitFor(Start(owner, nested, null));
					break;
				default:
					wait = Wait.NextFrame;
					break;
			}
		}

		void WaitFor(Coroutine child)
		{
			if (child.done) wait = Wait.NextFrame;
			else
			{
				wait = Wait.Child;
				child.waiter = this;
			}
		}

		void Finish()
		{
			Stop();
			if (waiter != null && !waiter.done) waiter.Step();
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		// endOfFrame: the WaitForEndOfFrame pass; otherwise the pass after Update.
		internal static void RunPass(bool endOfFrame)
		{
			running.RemoveAll(c => c.done);
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				if (endOfFrame)
				{
					if (c.wait == Wait.EndOfFrame) c.Step();
					continue;
				}
				if (c.frame >= Time.frameCount) continue;
				switch (c.wait)
				{
					case Wait.NextFrame:
						c.Step();
						break;
					case Wait.Seconds:
						if (Time.timeExact >= c.resumeAt - 1e-6) c.Step();
						break;
					case Wait.Poll:
						bool waiting;
						try
						{
							waiting = c.waitOn is CustomYieldInstruction cy ? cy.keepWaiting : !((AsyncOperation)c.waitOn).isDone;
						}
						catch (Exception e)
						{
							EngineHost.Report(e);
							c.Stop();
							break;
						}
						if (!waiting) c.Step();
						break;
				}
			}
		}

		internal static void Clear() => running.Clear();
	}
}
