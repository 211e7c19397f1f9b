// Engine stand-in: plays Unity's part -- the frame loop, object lifecycle, scenes and assets.
// Host-facing API (not Unity's): register scenes and prefabs, run frames, give input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static bool buildingAsset;
		static int deferDepth;
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
		internal static int pendingLevel = -1;

		// Exceptions thrown by the game's scripts; Unity logs them and goes on, and so does the host.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static float FrameTime = 1f / 30f;

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
			assets.Remove(path);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// Builds objects that stay out of the scene (prefab templates): no messages, not found by Find.
		static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try
			{
				return build();
			}
			finally
			{
				buildingAsset = was;
			}
		}

		internal static Object LoadAsset(string path)
		{
			Object asset;
			if(assets.TryGetValue(path, out asset))
				return asset;
			Func<GameObject> build;
			if(!prefabBuilders.TryGetValue(path, out build))
				return null;
			asset = BuildAsset(build);
			assets[path] = asset;
			return asset;
		}

		internal static int SceneIndex(string name)
		{
			foreach(KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if(s.Value.Key == name)
					return s.Key;
			return -1;
		}

		// Starts the game with scene `index`, as the player does when it opens.
		public static void Start(int index = 0)
		{
			pendingLevel = index;
			LoadPendingLevel();
		}

		static void LoadPendingLevel()
		{
			if(pendingLevel < 0)
				return;
			int index = pendingLevel;
			pendingLevel = -1;
			KeyValuePair<string, Action> scene;
			if(!scenes.TryGetValue(index, out scene))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach(GameObject g in GameObject.All.Where(g => g.transform.parent == null && !g.persistent).ToList())
				DestroyNow(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = scene.Key;
			Defer(scene.Value);
			foreach(MonoBehaviour mb in Scripts())
			{
				MethodInfo m = FindMessage(mb.GetType(), "OnLevelWasLoaded");
				if(Runs(mb) && m != null)
					CallMessage(mb, m, index);
			}
		}

		// Runs `build` with Awake and OnEnable held back until it has set every inspector value.
		static void Defer(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
				if(deferDepth == 0)
					ProcessPending();
			}
		}

		static void ProcessPending()
		{
			while(pendingAwake.Count > 0)
			{
				List<Component> list = pendingAwake.ToList();
				pendingAwake.Clear();
				foreach(Component c in list)
					if(!c.destroyed && !c.awoken && c.go.activeInHierarchy)
						Awaken(c);
			}
		}

		public static void Step()
		{
			LoadPendingLevel();
			DestroyDue();
			// Game time moves by the fixed FrameTime every frame, however long the frame really
			// took. Unity's Time.deltaTime is the real time since the last frame.
			Time.Advance(FrameTime);
			Input.BeginFrame();
			List<MonoBehaviour> scripts = Scripts();
			foreach(MonoBehaviour mb in scripts)
			{
				if(Runs(mb) && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			}
			foreach(GameObject g in GameObject.All)
			{
				if(!g.activeInHierarchy)
					continue;
				foreach(Component c in g.components)
				{
					Behaviour b = c as Behaviour;
					if(!(c is MonoBehaviour) && !c.destroyed && (b == null || b.enabled))
						c.EngineUpdate(Time.deltaTime);
				}
			}
			Physics.Simulate(Time.deltaTime);
			scripts = Scripts();
			// FixedUpdate runs exactly once per frame here, after Physics.Simulate. Unity runs it
			// at its own fixed rate, zero or more times a frame, and before each physics step.
			foreach(MonoBehaviour mb in scripts)
				if(Runs(mb) && mb.started)
					Send(mb, "FixedUpdate");
			foreach(MonoBehaviour mb in scripts)
				if(Runs(mb) && mb.started)
					Send(mb, "Update");
			foreach(MonoBehaviour mb in Scripts())
				if(!mb.destroyed && (mb.invokes.Count > 0 || mb.coroutines.Count > 0))
					mb.Tick();
			foreach(MonoBehaviour mb in scripts)
				if(Runs(mb) && mb.started)
					Send(mb, "LateUpdate");
			DestroyDue();
			Renderer.UpdateVisibility();
			GUI.BeginFrame();
			foreach(Event e in Event.FrameEvents())
			{
				Event.current = e;
				foreach(MonoBehaviour mb in Scripts())
					if(Runs(mb) && mb.started)
						Send(mb, "OnGUI");
			}
			Input.EndFrame();
		}

		// Destroys what is due; run at the frame's end, and before Start for what was destroyed
		// between frames (an object destroyed in its Awake gets no Start and no Update).
		static void DestroyDue()
		{
			foreach(KeyValuePair<Object, float> d in pendingDestroys.ToList())
			{
				if(d.Value <= Time.time)
				{
					pendingDestroys.Remove(d);
					if(!d.Key.destroyed)
						DestroyNow(d.Key);
				}
			}
		}

		public static void Run(int frames)
		{
			for(int i = 0; i < frames; i++)
				Step();
		}

		public static void RunSeconds(float seconds)
		{
			Run(Mathf.Max(1, Mathf.CeilToInt(seconds / FrameTime)));
		}

		public static void KeyDown(KeyCode key) { Input.SetKey(key, true); }
		public static void KeyUp(KeyCode key) { Input.SetKey(key, false); }
		public static void MouseMove(Vector3 screenPosition) { Input.SetMousePosition(screenPosition); }
		public static void MouseDown(int button = 0) { Input.SetMouseButton(button, true); }
		public static void MouseUp(int button = 0) { Input.SetMouseButton(button, false); }
		public static void Touches(params Touch[] touches) { Input.SetTouches(touches); }

		// A mouse click at a screen point (pixels, y up): press, a frame, release, a frame.
		public static void Click(Vector3 screenPosition)
		{
			MouseMove(screenPosition);
			MouseDown(0);
			Step();
			MouseUp(0);
			Step();
		}

		// Destroys every object, persistent ones too, and forgets built prefabs: a fresh start.
		public static void Reset()
		{
			foreach(GameObject g in GameObject.All.Where(g => g.transform.parent == null).ToList())
				DestroyNow(g);
			GameObject.all.Clear();
			pendingDestroys.Clear();
			pendingAwake.Clear();
			pendingLevel = -1;
			Application.loadedLevel = 0;
			Application.loadedLevelName = string.Empty;
			assets.Clear();
			Exceptions.Clear();
			Time.ResetClock();
			Input.Reset();
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach(GameObject g in GameObject.all.ToList())
				if(!g.destroyed)
					foreach(Component c in g.componentList.ToList())
						if(c is MonoBehaviour)
							list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.go.activeInHierarchy;
		}

		internal static Type FindType(string name)
		{
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if(t != null)
					return t;
			}
			return null;
		}

		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if(messageCache.TryGetValue(key, out found))
				return found;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			messageCache[key] = found;
			return found;
		}

		static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMessage(mb.GetType(), message);
			if(m != null)
				CallMessage(mb, m, null);
		}

		internal static void CallMessage(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				// Any message that returns IEnumerator starts as a coroutine here, Update and
				// Awake included. Unity reports an error for an Update or Awake written as a
				// coroutine.
				if(result is IEnumerator)
					mb.StartCoroutine((IEnumerator)result);
			}
			catch(TargetInvocationException e)
			{
				ReportException(e.InnerException);
			}
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static void Awaken(Component c)
		{
			c.awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb == null)
				return;
			Send(mb, "Awake");
			if(!mb.destroyed && mb.enabled && mb.go.activeInHierarchy && !mb.enableCalled)
			{
				mb.enableCalled = true;
				Send(mb, "OnEnable");
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if(!c.go.inScene)
				return;
			if(!(c is MonoBehaviour))
				c.awoken = true;
			else if(deferDepth > 0)
				pendingAwake.Add(c);
			else if(c.go.activeInHierarchy)
				Awaken(c);
		}

		internal static void ActivationChanged(List<GameObject> subtree, Dictionary<GameObject, bool> before)
		{
			foreach(GameObject g in subtree)
			{
				bool now = g.activeInHierarchy;
				if(!g.inScene || g.destroyed || before[g] == now)
					continue;
				if(!now)
					Physics.Forget(g);
				foreach(Component c in g.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if(mb == null || mb.destroyed)
						continue;
					if(now)
					{
						if(!mb.awoken)
						{
							if(deferDepth == 0)
								Awaken(mb);
						}
						else if(mb.enabled && !mb.enableCalled)
						{
							mb.enableCalled = true;
							Send(mb, "OnEnable");
						}
					}
					else
					{
						mb.StopAllCoroutines();
						if(mb.enableCalled)
						{
							mb.enableCalled = false;
							Send(mb, "OnDisable");
						}
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if(mb == null || !mb.awoken || mb.destroyed || !mb.go.activeInHierarchy)
				return;
			if(mb.enabled && !mb.enableCalled)
			{
				mb.enableCalled = true;
				Send(mb, "OnEnable");
			}
			else if(!mb.enabled && mb.enableCalled)
			{
				mb.enableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject g = obj as GameObject;
			Component comp = obj as Component;
			if(g != null)
			{
				List<GameObject> subtree = g.Subtree();
				// Scripts first: their OnDisable and OnDestroy still see the object's renderer and colliders.
				foreach(GameObject o in subtree)
					foreach(Component c in o.components)
						if(c is MonoBehaviour)
							DestroyComponent(c);
				foreach(GameObject o in subtree)
					foreach(Component c in o.components)
						DestroyComponent(c);
				foreach(GameObject o in subtree)
				{
					o.destroyed = true;
					GameObject.all.Remove(o);
				}
				Transform p = g.transform.parentTransform;
				if(p != null)
					p.children.Remove(g.transform);
			}
			else if(comp != null && !(comp is Transform))
			{
				DestroyComponent(comp);
				comp.go.componentList.Remove(comp);
			}
			else if(comp == null)
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if(c.destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null)
			{
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if(mb.enableCalled)
				{
					mb.enableCalled = false;
					Send(mb, "OnDisable");
				}
				if(mb.awoken)
					Send(mb, "OnDestroy");
			}
			c.OnEngineDestroy();
			c.destroyed = true;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if(original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if(original is Component)
				source = ((Component)original).gameObject;
			if(source == null)
			{
				// Other objects, such as ScriptableObject assets, get a shallow MemberwiseClone
				// here, so their lists and arrays stay shared with the original. Unity's
				// Instantiate copies their serialized data.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.NewIdentity();
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = null;
			Defer(() =>
			{
				root = CopyStructure(source, null, map);
				Func<Object, Object> remap = o =>
				{
					Object to;
					return !ReferenceEquals(o, null) && map.TryGetValue(o, out to) ? to : o;
				};
				foreach(KeyValuePair<Object, Object> pair in map.ToList())
					if(pair.Key is Component)
						((Component)pair.Value).CopyFrom((Component)pair.Key, remap);
				root.name = source.name + "(Clone)";
				root.transform.localPosition = position ?? source.transform.position;
				root.transform.localRotation = rotation ?? source.transform.rotation;
				root.transform.localScale = source.transform.localScale;
			});
			return original is Component ? map[original] : root;
		}

		static GameObject CopyStructure(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelfValue;
			copy.persistent = false;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if(parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			foreach(Component c in source.components)
			{
				if(c is Transform || c.destroyed)
					continue;
				Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(componentCopy);
				map[c] = componentCopy;
				if(c is Behaviour)
					((Behaviour)componentCopy).enabled = ((Behaviour)c).enabled;
				ComponentAdded(componentCopy);
			}
			foreach(Transform child in source.transform.children.ToList())
				CopyStructure(child.gameObject, copy.transform, map);
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		static bool IsSerialized(FieldInfo f)
		{
			// Only public fields count as serialized here. Unity's serializer also takes private
			// fields marked [SerializeField].
			return f.IsPublic && !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized;
		}

		static IEnumerable<FieldInfo> OwnFields(Type type)
		{
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// Copies what Instantiate copies: an engine component's state, a script's serialized fields
		// (lists, arrays and [Serializable] classes as new copies); references into the copied
		// hierarchy are re-pointed to the copies.
		internal static void CopyFields(object src, object dst, Func<Object, Object> remap)
		{
			foreach(FieldInfo f in OwnFields(src.GetType()))
			{
				bool engine = IsEngineType(f.DeclaringType);
				if(f.IsStatic || f.IsLiteral || (!engine && !IsSerialized(f)))
					continue;
				object value = f.GetValue(src);
				bool copied;
				object copy = CopyValue(value, remap, engine, out copied);
				if(copied)
					f.SetValue(dst, copy);
			}
		}

		static object CopyValue(object value, Func<Object, Object> remap, bool engine, out bool copied)
		{
			copied = true;
			if(value == null || value is string || value.GetType().IsValueType)
				return value;
			if(value is Object)
				return remap((Object)value);
			Type vt = value.GetType();
			if(vt.IsArray)
			{
				Array src = (Array)value;
				Array arr = Array.CreateInstance(vt.GetElementType(), src.Length);
				for(int i = 0; i < src.Length; i++)
				{
					bool c;
					arr.SetValue(CopyValue(src.GetValue(i), remap, engine, out c), i);
				}
				return arr;
			}
			if(vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach(object item in (IList)value)
				{
					bool c;
					list.Add(CopyValue(item, remap, engine, out c));
				}
				return list;
			}
			if(vt.IsSerializable && !engine)
			{
				object obj = Activator.CreateInstance(vt, true);
				CopyFields(value, obj, remap);
				return obj;
			}
			copied = engine;
			return value;
		}

		// Like Unity's serializer, gives null serialized fields empty values: "", empty arrays and
		// lists, new [Serializable] class instances.
		internal static void FillSerializedFields(object target, int depth = 0)
		{
			// Nesting stops past depth 6 here. Unity's serializer goes down to a depth limit of
			// 10.
			if(depth > 6 || IsEngineType(target.GetType()))
				return;
			foreach(FieldInfo f in OwnFields(target.GetType()))
			{
				if(!IsSerialized(f) || f.GetValue(target) != null)
					continue;
				Type t = f.FieldType;
				if(t == typeof(string))
					f.SetValue(target, string.Empty);
				else if(t.IsArray)
					f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(t));
				else if(t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
				{
					object value = Activator.CreateInstance(t, true);
					f.SetValue(target, value);
					FillSerializedFields(value, depth + 1);
				}
			}
		}
	}
}
