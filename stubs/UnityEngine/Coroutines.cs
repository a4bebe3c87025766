// Part of the stand-in for the Unity engine: coroutines and what they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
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

	// Engine work the game waits on; here it is finished when handed out.
	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitOn;
		float resumeAt;
		int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (done || owner.destroyed)
				return false;
			if (waitOn is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || lastFrame == Time.frameCount)
				return false;
			if (waitOn is WaitForSeconds)
				return Time.time >= resumeAt;
			if (waitOn is WWW w)
				return w.isDone;
			if (waitOn is Coroutine c)
				return c.done;
			return true;
		}

		// Steps the innermost routine; a yielded IEnumerator runs nested, and its end resumes the outer one.
		internal void Run()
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
					Engine.Report(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				waitOn = top.Current;
				if (waitOn is IEnumerator inner)
				{
					stack.Push(inner);
					continue;
				}
				if (waitOn is WaitForSeconds s)
					resumeAt = Time.time + s.seconds;
				return;
			}
		}

		internal static void RunAll(bool endOfFrame)
		{
			foreach (Coroutine c in Engine.coroutines.ToArray())
				if (c.Ready(endOfFrame))
					c.Run();
			Engine.coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}
	}
}
