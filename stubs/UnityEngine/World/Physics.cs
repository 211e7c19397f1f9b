// Engine stand-in: Unity's Physics, Rigidbody, RaycastHit and Collision, on axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	public class Rigidbody : Component
	{
		// A Force acts for one physics step; Unity's default fixed timestep is 0.02 s.
		const float ForceStep = 0.02f;
		internal static readonly List<Rigidbody> registry = new List<Rigidbody>();
		Vector3 pendingAcceleration;

		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;

		public Rigidbody()
		{
			registry.Add(this);
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		// Bodies keep Unity's default mass of 1.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if(mode == ForceMode.Impulse)
				velocity += force;
			else
				pendingAcceleration += force;
		}

		// One step: gravity and pending forces into velocity, then a per-axis sweep against solid colliders.
		internal void Step(float dt, List<Collider> live, List<KeyValuePair<Collider, Collider>> contacts)
		{
			Vector3 accel = pendingAcceleration;
			pendingAcceleration = Vector3.zero;
			if(isKinematic)
				return;
			velocity += accel * ForceStep;
			if(useGravity)
				velocity += Physics.gravity * dt;
			List<Collider> mine = live.FindAll(c => c.attachedRigidbody == this);
			Collider body = mine.Find(c => !c.isTrigger);
			Vector3 motion = velocity * dt;
			Vector3 moved = motion;
			Collider[] hits = new Collider[3];
			if(body != null)
			{
				Bounds box = body.bounds;
				foreach(Collider c in mine)
					if(!c.isTrigger)
						box.Encapsulate(c.bounds);
				List<Collider> obstacles = live.FindAll(c => !c.isTrigger && c.attachedRigidbody != this);
				moved = Physics.Sweep(box, motion, obstacles, hits);
			}
			List<Bounds> before = mine.ConvertAll(c => c.bounds);
			transform.position = transform.position + moved;
			for(int i = 0; i < mine.Count; i++)
			{
				Bounds after = before[i];
				after.center += moved;
				mine[i].AddSweep(before[i]);
				mine[i].AddSweep(after);
			}
			for(int axis = 0; axis < 3; axis++)
			{
				if(hits[axis] == null)
					continue;
				velocity[axis] = 0f;
				contacts.Add(new KeyValuePair<Collider, Collider>(body, hits[axis]));
			}
		}
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
	}

	// What OnCollisionEnter receives; the game reads nothing from it.
	public class Collision
	{
		internal Collision()
		{
		}
	}

	public static class Physics
	{
		const float Eps = 1e-4f;
		static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

		internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Nearest collider (triggers included) the ray enters within distance; colliders holding the origin are skipped.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach(Collider c in Collider.LiveColliders())
			{
				float t;
				if(!RayBox(ray, c.bounds, out t) || t > best)
					continue;
				best = t;
				hitInfo.hitCollider = c;
			}
			return hitInfo.hitCollider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach(Collider c in Collider.LiveColliders())
			{
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Min(Vector3.Max(position, b.min), b.max);
				if((closest - position).sqrMagnitude <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		// Slab test: t is where the ray enters the box; false when it starts inside or misses.
		static bool RayBox(Ray ray, Bounds b, out float t)
		{
			Vector3 lo = b.min, hi = b.max, o = ray.origin, d = ray.direction;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			t = 0f;
			for(int i = 0; i < 3; i++)
			{
				if(Math.Abs(d[i]) < 1e-9f)
				{
					if(o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if(t1 > t2)
				{
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if(tMin > tMax)
					return false;
			}
			t = tMin;
			return tMin >= 0f;
		}

		// Moves box by motion one axis at a time (x, y, z); a solid box ahead on an axis stops that axis at its face.
		internal static Vector3 Sweep(Bounds box, Vector3 motion, List<Collider> obstacles, Collider[] hits)
		{
			Vector3 lo = box.min, hi = box.max, moved = Vector3.zero;
			List<Bounds> boxes = obstacles.ConvertAll(c => c.bounds);
			for(int axis = 0; axis < 3; axis++)
			{
				float allowed = motion[axis];
				if(allowed == 0f)
					continue;
				for(int i = 0; i < boxes.Count; i++)
				{
					Vector3 olo = boxes[i].min, ohi = boxes[i].max;
					bool across = true;
					for(int k = 0; k < 3; k++)
						if(k != axis && !(lo[k] < ohi[k] - Eps && olo[k] < hi[k] - Eps))
							across = false;
					if(!across)
						continue;
					if(motion[axis] > 0f && olo[axis] >= hi[axis] - Eps && olo[axis] - hi[axis] < allowed)
					{
						allowed = Math.Max(olo[axis] - hi[axis], 0f);
						hits[axis] = obstacles[i];
					}
					else if(motion[axis] < 0f && ohi[axis] <= lo[axis] + Eps && ohi[axis] - lo[axis] > allowed)
					{
						allowed = Math.Min(ohi[axis] - lo[axis], 0f);
						hits[axis] = obstacles[i];
					}
				}
				lo[axis] += allowed;
				hi[axis] += allowed;
				moved[axis] = allowed;
			}
			return moved;
		}

		// Called by the frame loop: rigidbodies move, then collision and trigger messages go out.
		internal static void Simulate(float dt)
		{
			List<Collider> live = Collider.LiveColliders();
			List<KeyValuePair<Collider, Collider>> contacts = new List<KeyValuePair<Collider, Collider>>();
			Rigidbody.registry.RemoveAll(r => r == null);
			foreach(Rigidbody rb in Rigidbody.registry.ToArray())
				if(rb != null && rb.gameObject.inScene && rb.gameObject.activeInHierarchy)
					rb.Step(dt, live, contacts);

			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			List<Action> messages = new List<Action>();
			foreach(KeyValuePair<Collider, Collider> p in contacts)
			{
				(Collider, Collider) key = Key(p.Key, p.Value);
				if(!touching.Add(key) || contactPairs.Contains(key))
					continue;
				Collider a = p.Key, b = p.Value;
				messages.Add(() => Send(a, "OnCollisionEnter", new Collision()));
				messages.Add(() => Send(b, "OnCollisionEnter", new Collision()));
			}
			contactPairs = touching;

			// Trigger pairs: boxes sorted by their left edge, so each is only tested against those it spans.
			live = Collider.LiveColliders();
			Bounds[] boxes = live.ConvertAll(c => c.TriggerBox()).ToArray();
			int[] order = new int[live.Count];
			float[] left = new float[live.Count];
			for(int i = 0; i < order.Length; i++)
			{
				order[i] = i;
				left[i] = boxes[i].min.x;
			}
			Array.Sort((float[])left.Clone(), order);
			HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
			for(int oi = 0; oi < order.Length; oi++)
			{
				int i = order[oi];
				float right = boxes[i].max.x;
				for(int oj = oi + 1; oj < order.Length && left[order[oj]] <= right; oj++)
				{
					int j = order[oj];
					Collider a = live[i], b = live[j];
					if((!a.isTrigger && !b.isTrigger) || !boxes[i].Intersects(boxes[j]) || a.gameObject == b.gameObject)
						continue;
					Rigidbody ra = a.attachedRigidbody;
					if(ra != null && ra == b.attachedRigidbody)
						continue;
					(Collider, Collider) key = Key(a, b);
					overlapping.Add(key);
					string msg = triggerPairs.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
					messages.Add(() => Pair(key.Item1, key.Item2, msg));
				}
			}
			foreach((Collider, Collider) key in triggerPairs)
			{
				// Like Unity, a collider that was destroyed, disabled or deactivated sends no exit.
				if(overlapping.Contains(key) || !key.Item1.Live || !key.Item2.Live)
					continue;
				messages.Add(() => Pair(key.Item1, key.Item2, "OnTriggerExit"));
			}
			triggerPairs = overlapping;
			foreach(Collider c in Collider.registry)
				c.hasSweep = false;
			foreach(Action m in messages)
				m();
		}

		// A deactivated object's colliders leave their trigger contacts: back again, they enter anew.
		internal static void Forget(GameObject g)
		{
			triggerPairs.RemoveWhere(k => k.Item1.gameObject == g || k.Item2.gameObject == g);
		}

		static (Collider, Collider) Key(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
		}

		static void Pair(Collider a, Collider b, string message)
		{
			if(a == null || b == null)
				return;
			Send(a, message, b);
			Send(b, message, a);
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Send(Collider to, string message, object arg)
		{
			if(to == null)
				return;
			GameObject go = to.gameObject;
			Rigidbody rb = to.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if(rb != null && rb.gameObject != go)
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
