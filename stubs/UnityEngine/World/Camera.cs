// Engine stand-in: Unity's Camera -- orthographic, screen/viewport/world conversions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Every camera here projects orthographically, with no perspective mode or field of view,
	/// while a Unity camera is perspective unless set orthographic.
	/// </summary>
	public class Camera : Behaviour
	{
		static readonly List<Camera> registry = new List<Camera>();

		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		public Camera()
		{
			registry.Add(this);
		}

		static IEnumerable<Camera> Enabled()
		{
			registry.RemoveAll(c => c == null);
			return registry.Where(c => c.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy).ToList();
		}

		public static Camera main
		{
			get { return Enabled().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		public static Camera[] allCameras
		{
			get { return Enabled().ToArray(); }
		}

		/// <summary>
		/// Read-only and taken from the whole screen here, while Unity's aspect can also be set.
		/// </summary>
		public float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Transform t = transform;
			float h = orthographicSize;
			return t.position + t.right * ((v.x * 2f - 1f) * h * aspect) + t.up * ((v.y * 2f - 1f) * h) + t.forward * v.z;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float z = Vector3.Dot(d, t.forward);
			float h = orthographicSize;
			return new Vector3(Vector3.Dot(d, t.right) / (2f * h * aspect) + 0.5f, Vector3.Dot(d, t.up) / (2f * h) + 0.5f, z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(p));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(p));
		}

		// From the near plane, straight along forward.
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(origin, transform.forward);
		}
	}
}
