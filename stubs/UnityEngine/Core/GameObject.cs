// Engine stand-in: Unity's GameObject -- components, activation, tags, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> componentList = new List<Component>();
		internal bool inScene;
		internal bool persistent;
		internal bool activeSelfValue = true;

		/// <summary>
		/// The tag is a plain field that takes any string. Unity throws when a tag that is not
		/// defined is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			// An object made while the host builds a prefab template stays out of all, so Find and
			// the frame loop never see it. In Unity, a GameObject constructed in code always joins
			// the active scene.
			inScene = !Host.buildingAsset;
			if(inScene)
				all.Add(this);
			Attach(new Transform());
			foreach(Type type in components)
				AddComponent(type);
		}

		internal static IEnumerable<GameObject> All
		{
			get { return all.Where(g => !g.destroyed).ToList(); }
		}

		internal IEnumerable<Component> components
		{
			get { return componentList.ToList(); }
		}

		public Transform transform
		{
			get { return (Transform)componentList[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return activeSelfValue && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
			}
		}

		public bool active
		{
			// This stub only lets the value be set. Unity's obsolete active property can also be
			// read.
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if(activeSelfValue == value)
				return;
			List<GameObject> subtree = Subtree();
			Dictionary<GameObject, bool> before = subtree.ToDictionary(g => g, g => g.activeInHierarchy);
			activeSelfValue = value;
			Host.ActivationChanged(subtree, before);
		}

		public void SetActiveRecursively(bool state)
		{
			List<GameObject> subtree = Subtree();
			Dictionary<GameObject, bool> before = subtree.ToDictionary(g => g, g => g.activeInHierarchy);
			foreach(GameObject g in subtree)
				g.activeSelfValue = state;
			Host.ActivationChanged(subtree, before);
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			Collect(transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach(Transform c in t.children.ToList())
				Collect(c, list);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			componentList.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.FillSerializedFields(c);
			Host.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in componentList)
				if(!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component[] GetComponents(Type type)
		{
			return componentList.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return GetComponents(typeof(T)).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			foreach(GameObject g in Subtree())
			{
				if(!g.activeInHierarchy)
					continue;
				Component c = g.GetComponent(type);
				if(c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			Component c = GetComponentInChildren(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if(destroyed || !activeInHierarchy)
				return;
			bool received = false;
			foreach(Component c in components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb == null || mb.destroyed)
					continue;
				MethodInfo m = Host.FindMessage(mb.GetType(), methodName);
				if(m == null)
					continue;
				received = true;
				Host.CallMessage(mb, m, value);
			}
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach(GameObject g in All)
			{
				if(!g.activeInHierarchy || g.name != parts[parts.Length - 1])
					continue;
				Transform t = g.transform;
				bool match = true;
				for(int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if(match && (!name.StartsWith("/") || t.parent == null))
					return g;
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
