// Engine stand-in: Unity's Renderer family and TextMesh -- nothing is drawn; visibility is worked out from the main camera.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly List<Renderer> registry = new List<Renderer>();
		static HashSet<Renderer> visibleLastFrame = new HashSet<Renderer>();
		bool ownMaterial;
		Material sharedMaterial;

		public bool enabled = true;

		public Renderer()
		{
			registry.Add(this);
		}

		// Like Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if(!ownMaterial)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}

		public Material[] materials
		{
			get { return new Material[] { material }; }
		}

		// The box of a collider on the object, else a unit box at the transform, scaled.
		public Bounds bounds
		{
			get
			{
				Collider c = GetComponent<Collider>();
				if(c != null)
					return c.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
			}
		}

		public bool isVisible
		{
			get { return SeenBy(Camera.main); }
		}

		bool SeenBy(Camera cam)
		{
			if(cam == null || !enabled || !gameObject.activeInHierarchy || !gameObject.inScene)
				return false;
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for(int i = 0; i < 8; i++)
			{
				Vector3 v = cam.WorldToViewportPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
				x0 = System.Math.Min(x0, v.x);
				y0 = System.Math.Min(y0, v.y);
				x1 = System.Math.Max(x1, v.x);
				y1 = System.Math.Max(y1, v.y);
			}
			return x1 > 0f && x0 < 1f && y1 > 0f && y0 < 1f;
		}

		// Called by the frame loop after LateUpdate: OnBecameVisible / OnBecameInvisible on changes.
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			registry.RemoveAll(r => r == null);
			HashSet<Renderer> now = new HashSet<Renderer>();
			List<Renderer> became = new List<Renderer>(), left = new List<Renderer>();
			foreach(Renderer r in registry)
			{
				if(!r.SeenBy(cam))
					continue;
				now.Add(r);
				if(!visibleLastFrame.Contains(r))
					became.Add(r);
			}
			foreach(Renderer r in visibleLastFrame)
				if(!now.Contains(r) && r != null && r.gameObject.activeInHierarchy)
					left.Add(r);
			visibleLastFrame = now;
			foreach(Renderer r in left)
				r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			foreach(Renderer r in became)
				if(r != null)
					r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
		}

		internal override void CopyFrom(Component src, System.Func<Object, Object> remap)
		{
			base.CopyFrom(src, remap);
			ownMaterial = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}
}
