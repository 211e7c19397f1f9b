// Engine stand-in: Unity's coroutines and what they wait on (null, WaitForSeconds, WWW, nested).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float waitUntil;
		int advancedFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			owner.coroutines.Remove(this);
		}

		internal bool ReadyToResume()
		{
			if(done || advancedFrame == Time.frameCount)
				return false;
			if(waitingOn is WaitForSeconds)
				return Time.time >= waitUntil;
			if(waitingOn is WWW)
				return ((WWW)waitingOn).isDone;
			if(waitingOn is Coroutine)
				return ((Coroutine)waitingOn).done;
			// Any other yielded value resumes on the next frame here, including WaitForEndOfFrame
			// and WaitForFixedUpdate. Unity resumes those at the end of the same frame or after
			// the physics step.
			return true;
		}

		internal void Advance()
		{
			advancedFrame = Time.frameCount;
			while(!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch(Exception e)
				{
					Host.ReportException(e);
					Stop();
					return;
				}
				if(!moved)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if(current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingOn = current;
				if(current is WaitForSeconds)
					waitUntil = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
			Stop();
		}
	}
}
