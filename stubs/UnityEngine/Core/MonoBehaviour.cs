// Engine stand-in: Unity's MonoBehaviour -- Invoke, InvokeRepeating and coroutines on scaled time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Invocation> invokes = new List<Invocation>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal class Invocation
		{
			public string method;
			public float due;
			public float rate;
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new Invocation { method = methodName, due = Time.time + time, rate = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { method = methodName, due = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke()
		{
			invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			invokes.RemoveAll(i => i.method == methodName);
		}

		/// <summary>
		/// This starts even on an inactive object; Unity refuses with an error when the GameObject
		/// is inactive.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Host.FindMessage(GetType(), methodName);
			if(m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[1]));
		}

		public void StopAllCoroutines()
		{
			foreach(Coroutine c in coroutines.ToList())
				c.Stop();
		}

		// Runs due invokes and resumes waiting coroutines; called once a frame by the host.
		internal void Tick()
		{
			foreach(Invocation inv in invokes.ToList())
			{
				if(destroyed || !invokes.Contains(inv) || inv.due > Time.time)
					continue;
				if(inv.rate < 0f)
					invokes.Remove(inv);
				else
					inv.due += inv.rate > 0f ? inv.rate : Time.deltaTime;
				MethodInfo m = Host.FindMessage(GetType(), inv.method);
				if(m == null)
					Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + inv.method + " couldn't be called.");
				else
					Host.CallMessage(this, m, null);
			}
			foreach(Coroutine c in coroutines.ToList())
				if(!destroyed && c.ReadyToResume())
					c.Advance();
		}
	}
}
