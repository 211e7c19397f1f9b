// Engine stand-in: Unity's Component and Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		internal bool enableCalled;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if(go != null) go.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		/// <summary>
		/// Any string compares equal here when it matches the tag. Unity throws when the tag is not
		/// defined.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return go.tag == tag;
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }

		// Engine hooks for the stand-in's own components.
		internal virtual void EngineUpdate(float dt)
		{
		}

		internal virtual void OnEngineDestroy()
		{
		}

		internal virtual void CopyFrom(Component src, Func<Object, Object> remap)
		{
			Host.CopyFields(src, this, remap);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if(enabledValue == value)
					return;
				enabledValue = value;
				Host.EnabledChanged(this);
			}
		}
	}
}
