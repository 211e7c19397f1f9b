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

		public bool useGUILayout = true;

		public static void print(object message)
		{
			Debug.Log(message);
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

		public bool IsInvoking(string methodName)
		{
			return invokes.Any(i => i.method == methodName);
		}

		public bool IsInvoking()
		{
			return invokes.Count > 0;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine, null);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMessage(GetType(), methodName);
			if(m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
			Coroutine c = new Coroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopCoroutine(string methodName)
		{
			foreach(Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList())
				c.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach(Coroutine c in coroutines.Where(c => c.Runs(routine)).ToList())
				c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if(routine != null)
				routine.Stop();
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
