// Engine stand-in: Unity's colliders as world-space axis-aligned boxes, and the CharacterController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		internal static readonly List<Collider> registry = new List<Collider>();
		internal bool hasSweep;
		internal Bounds sweep;

		public bool isTrigger;

		protected Collider()
		{
			registry.Add(this);
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if(rb != null)
						return rb;
				}
				return null;
			}
		}

		/// <summary>
		/// This box is computed from the transform even when the object is inactive, where Unity
		/// gives an empty box.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Vector3 h = HalfSize(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				Quaternion r = t.rotation;
				Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
				Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(t.TransformPoint(LocalCenter), e * 2f);
			}
		}

		internal abstract Vector3 LocalCenter { get; }

		// Half extents in the collider's local axes, the transform's absolute scale applied.
		internal abstract Vector3 HalfSize(Vector3 scale);

		// On an active object of the running scene (not a prefab template).
		internal bool Live
		{
			get { return this != null && gameObject.inScene && gameObject.activeInHierarchy; }
		}

		// The box the trigger pass tests: the current one, widened by where physics moved it this frame.
		internal Bounds TriggerBox()
		{
			Bounds b = bounds;
			if(hasSweep)
				b.Encapsulate(sweep);
			return b;
		}

		internal void AddSweep(Bounds b)
		{
			if(hasSweep)
				sweep.Encapsulate(b);
			else
				sweep = b;
			hasSweep = true;
		}

		internal static List<Collider> LiveColliders()
		{
			registry.RemoveAll(c => c == null);
			return registry.FindAll(c => c.Live);
		}

		internal static Vector3 CapsuleHalf(float radius, float height, int direction, Vector3 scale)
		{
			float r, h;
			if(direction == 0)
			{
				r = radius * Math.Max(scale.y, scale.z);
				h = Math.Max(height * scale.x * 0.5f, r);
				return new Vector3(h, r, r);
			}
			if(direction == 2)
			{
				r = radius * Math.Max(scale.x, scale.y);
				h = Math.Max(height * scale.z * 0.5f, r);
				return new Vector3(r, r, h);
			}
			r = radius * Math.Max(scale.x, scale.z);
			h = Math.Max(height * scale.y * 0.5f, r);
			return new Vector3(r, h, r);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 HalfSize(Vector3 scale)
		{
			return Vector3.Scale(size, scale) * 0.5f;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 HalfSize(Vector3 scale)
		{
			return CapsuleHalf(radius, height, direction, scale);
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 HalfSize(Vector3 scale)
		{
			return CapsuleHalf(radius, height, 1, scale);
		}

		public bool isGrounded { get; private set; }

		// Moves axis by axis; solid colliders outside this object's own hierarchy stop the motion at their face.
		public void Move(Vector3 motion)
		{
			if(!gameObject.activeInHierarchy)
				return;
			Transform self = transform;
			List<Collider> obstacles = LiveColliders().FindAll(c => !c.isTrigger && c != this && !c.transform.IsChildOf(self));
			Bounds before = bounds;
			Collider[] hits = new Collider[3];
			Vector3 moved = Physics.Sweep(before, motion, obstacles, hits);
			self.position = self.position + moved;
			Bounds after = before;
			after.center += moved;
			AddSweep(before);
			AddSweep(after);
			isGrounded = hits[1] != null && motion.y < 0f;
			for(int axis = 0; axis < 3; axis++)
			{
				Collider c = hits[axis];
				if(c == null || (axis == 1 && hits[0] == c) || (axis == 2 && (hits[0] == c || hits[1] == c)))
					continue;
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(c), SendMessageOptions.DontRequireReceiver);
				if(this == null || !gameObject.activeInHierarchy)
					break;
			}
		}
	}

	// What OnControllerColliderHit receives: the collider the move ran into.
	public class ControllerColliderHit
	{
		readonly Collider other;

		internal ControllerColliderHit(Collider other)
		{
			this.other = other;
		}

		/// <summary>
		/// Only transform is offered; Unity's ControllerColliderHit also gives collider, point,
		/// normal, moveDirection and moveLength.
		/// </summary>
		public Transform transform { get { return other.transform; } }
	}
}
