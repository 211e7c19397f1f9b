// Engine stand-in: Unity's legacy Animation -- named clip states advanced by time and speed, with clip events; no poses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	// One animation layer here, so every play stops all other states.
	public enum PlayMode
	{
		StopAll = 4
	}

	public class AnimationEvent
	{
		public string functionName = string.Empty;
		public float time;
		public string stringParameter = string.Empty;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// Unity reads these from the asset; here the host sets them.
		public float length = 1f;
		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip()
		{
		}

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
			events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public class AnimationState
	{
		internal Animation owner;
		internal bool finished;
		internal bool atStart = true;
		float timeValue;

		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner;
			this.name = name;
			this.clip = clip;
			wrapMode = clip.wrapMode;
		}

		public float time
		{
			get { return timeValue; }
			set
			{
				timeValue = value;
				finished = false;
				atStart = true;
			}
		}

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? timeValue / length : 0f; }
		}

		// Starts the state; one that ran to its end begins again from its start.
		internal void Begin()
		{
			if(finished)
				time = speed < 0f ? length : 0f;
			enabled = true;
		}

		internal void Halt()
		{
			enabled = false;
			time = 0f;
		}

		internal void Advance(float dt)
		{
			float from = timeValue, to = from + dt * speed;
			bool start = atStart;
			atStart = false;
			bool cycles = wrapMode == WrapMode.Loop;
			// A once-clip stops at its end (its start when played backwards).
			if(!cycles && (speed >= 0f ? to >= length : to <= 0f))
			{
				to = speed >= 0f ? length : 0f;
				enabled = false;
				finished = true;
			}
			timeValue = to;
			FireEvents(from, to, start, cycles);
		}

		void FireEvents(float from, float to, bool start, bool cycles)
		{
			if(clip.events.Count == 0 || (from == to && !start))
				return;
			bool forward = to >= from;
			foreach(AnimationEvent e in clip.events.ToArray())
			{
				float te = Math.Max(0f, Math.Min(e.time, length));
				if(!cycles || length <= 0f)
				{
					if(Passed(te, from, to, forward, start))
						owner.FireEvent(e);
					continue;
				}
				float lo = Math.Min(from, to), hi = Math.Max(from, to);
				for(float k = (float)Math.Floor((lo - te) / length); te + k * length <= hi; k++)
					if(Passed(te + k * length, from, to, forward, start))
						owner.FireEvent(e);
			}
		}

		static bool Passed(float t, float from, float to, bool forward, bool start)
		{
			if(t == from)
				return start;
			return forward ? t > from && t <= to : t < from && t >= to;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		int lastTickFrame = -10;

		public AnimationClip clip;
		public bool playAutomatically = true;

		// A name the host never added gets a blank one-second clip.
		public AnimationState this[string name]
		{
			get { return State(name, true); }
		}

		AnimationState State(string name, bool create)
		{
			foreach(AnimationState s in states)
				if(s.name == name)
					return s;
			if(!create)
				return null;
			AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip(name, 1f);
			AnimationState made = new AnimationState(this, name, c);
			states.Add(made);
			return made;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = State(newName, false);
			if(old != null)
				states.Remove(old);
			states.Add(new AnimationState(this, newName, clip));
		}

		// Its states, as Unity's foreach over an Animation gives them.
		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = State(name, false);
			return s == null ? null : s.clip;
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = State(name, false);
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState target = State(animation, true);
			foreach(AnimationState s in states)
				if(s != target && s.enabled)
					s.Halt();
			target.Begin();
			return true;
		}

		public bool Play(string animation, PlayMode mode)
		{
			return Play(animation);
		}

		// Without blending, a cross-fade is a plain Play.
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach(AnimationState s in states)
				s.Halt();
		}

		internal override void EngineUpdate(float dt)
		{
			// The default clip starts when the object first runs, or runs again after being inactive,
			// unless a script has already played something (as Unity starts it before scripts' Start).
			bool resumed = Time.frameCount > lastTickFrame + 1;
			lastTickFrame = Time.frameCount;
			if(resumed && playAutomatically && clip != null && !isPlaying)
			{
				Play(clip.name);
				return;
			}
			foreach(AnimationState s in states.ToArray())
				if(s.enabled)
					s.Advance(dt);
		}

		// The event's function on this object's scripts, given the string parameter when it takes one.
		internal void FireEvent(AnimationEvent e)
		{
			if(this == null || !gameObject.activeInHierarchy)
				return;
			foreach(MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Host.FindMessage(mb.GetType(), e.functionName);
				if(m == null || mb.destroyed)
					continue;
				ParameterInfo[] p = m.GetParameters();
				Host.CallMessage(mb, m, p.Length == 1 && p[0].ParameterType == typeof(string) ? e.stringParameter : null);
			}
		}

		internal override void CopyFrom(Component src, Func<Object, Object> remap)
		{
			base.CopyFrom(src, remap);
			List<AnimationState> copies = new List<AnimationState>();
			foreach(AnimationState s in ((Animation)src).states)
			{
				AnimationState c = new AnimationState(this, s.name, (AnimationClip)remap(s.clip) ?? s.clip);
				c.speed = s.speed;
				c.enabled = s.enabled;
				c.wrapMode = s.wrapMode;
				c.time = s.time;
				c.finished = s.finished;
				c.atStart = s.atStart;
				copies.Add(c);
			}
			states = copies;
			lastTickFrame = -10;
		}
	}
}
