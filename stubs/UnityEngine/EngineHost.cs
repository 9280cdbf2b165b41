// Stands in for Unity's player loop: scenes, prefabs, frames, Awake/Start/Update, coroutines, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		const double frame_time = 1.0 / 30;
		const BindingFlags all_fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<GameObject> objects = new List<GameObject>();	// live scene objects, creation order
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroy_queue = new List<Object>();
		static readonly List<string[]> messages = new List<string[]>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static bool building;
		static string pending_scene;
		static double next_frame;
		static int frame;

		public static bool quit;
		public static string sceneName;
		public static event Action<string> onSceneLoaded;
		public static event Action onInput;

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
		}

		public static GameObject CreateAsset(string name)
		{
			GameObject go = new GameObject(name);
			MakeAsset(go);
			return go;
		}

		public static void LoadScene(string name)
		{
			Action build;
			if(!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded");
				return;
			}
			if(sceneName != null)
			{
				foreach(GameObject go in roots.ToArray())
				{
					if(!go.keep)
						DestroyNow(go);
				}
			}
			sceneName = name;
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			for(int i = 0; i < objects.Count; i++)
			{
				if(objects[i].activeInHierarchy)
					AwakeObject(objects[i]);
			}
			DestroyQueued();
			if(onSceneLoaded != null)
				onSceneLoaded(name);
		}

		public static void Frame()
		{
			double now = clock.Elapsed.TotalSeconds;
			if(now < next_frame)
			{
				Thread.Sleep(TimeSpan.FromSeconds(next_frame - now));
				now = clock.Elapsed.TotalSeconds;
			}
			next_frame = (now - next_frame > frame_time ? now : next_frame) + frame_time;
			frame++;
			Time.deltaTime = frame == 1 ? (float)frame_time : (float)now - Time.time;
			Time.time = (float)now;

			string[][] sent;
			lock(messages)
			{
				sent = messages.ToArray();
				messages.Clear();
			}
			foreach(string[] m in sent)
			{
				GameObject go = GameObject.Find(m[0]);
				if(go != null)
					go.SendMessage(m[1], m[2]);
			}

			Input.Next();
			if(onInput != null)
				onInput();

			List<MonoBehaviour> live = Behaviours();
			foreach(MonoBehaviour b in live)
			{
				if(Runs(b) && !b.started)
				{
					b.started = true;
					Call(b, "Start", false, null);
				}
			}
			foreach(MonoBehaviour b in live)
			{
				if(Runs(b) && b.started)
					Call(b, "Update", false, null);
			}

			foreach(Coroutine c in coroutines.ToArray())
			{
				if(!c.done && c.frame < frame && (c.wait == 0 || (c.wait == 1 && Time.time >= c.until)))
					Step(c);
			}
			foreach(Coroutine c in coroutines.ToArray())
			{
				if(!c.done && c.wait == 2)
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);

			DestroyQueued();
			if(pending_scene != null)
			{
				string name = pending_scene;
				pending_scene = null;
				LoadScene(name);
			}
		}

		public static void RunFor(float seconds)
		{
			double end = clock.Elapsed.TotalSeconds + seconds;
			while(!quit && clock.Elapsed.TotalSeconds < end)
				Frame();
		}

		public static void SetMouse(float x, float y, bool held)
		{
			Input.next_position = new Vector3(x, y, 0);
			Input.next_held = held;
		}

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				List<GameObject> list = new List<GameObject>();
				foreach(GameObject go in roots)
					AddTree(go.object_transform, list);
				return list;
			}
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.owner);
			foreach(Transform child in t.children)
				AddTree(child, list);
		}

		public static void UnitySendMessage(string obj, string method, string arg)
		{
			lock(messages)
				messages.Add(new string[] { obj, method, arg });
		}

		public static void Pause(bool paused)
		{
			List<MonoBehaviour> live = Behaviours();
			foreach(MonoBehaviour b in live)
			{
				if(!b.destroyed && b.awoken && b.owner.activeInHierarchy)
					Call(b, "OnApplicationPause", true, paused);
			}
			if(paused)
				return;
			foreach(MonoBehaviour b in live)
			{
				if(!b.destroyed && b.awoken && b.owner.activeInHierarchy)
					Call(b, "OnApplicationFocus", true, true);
			}
		}

		// ---- for the other stand-ins ----

		internal static void RequestLoad(string name)
		{
			pending_scene = name;
		}

		internal static Object Resource(string path)
		{
			Object asset;
			resources.TryGetValue(path, out asset);
			return asset;
		}

		// Awake waits for the end of a scene build (or for the first scene, when the host makes objects before it).
		static bool Deferred
		{
			get { return building || sceneName == null; }
		}

		internal static void Created(GameObject go)
		{
			objects.Add(go);
			roots.Add(go);
		}

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if((object)b != null && !Deferred && !c.owner.asset && c.owner.activeInHierarchy)
				Awake(b);
		}

		/// <summary>
		/// Deactivating only ends the object's coroutines, and reactivating only runs Awake on
		/// behaviours that have not had it; unlike Unity, this stub never sends OnDisable or
		/// OnEnable.
		/// </summary>
		internal static void HierarchyChanged(GameObject go)
		{
			if(!go.activeInHierarchy)
			{
				foreach(Coroutine c in coroutines)
				{
					if(c.owner.destroyed || !c.owner.owner.activeInHierarchy)
						c.done = true;
				}
			}
			else if(!Deferred && !go.asset)
			{
				AwakeTree(go.object_transform);
			}
		}

		internal static void Reparented(Transform t, Transform old)
		{
			GameObject go = t.owner;
			if(go.asset)
				return;
			if((object)t.parent_t == null)
				roots.Add(go);
			else if((object)old == null)
				roots.Remove(go);
			if((object)t.parent_t != null && t.parent_t.owner.asset)
				MakeAsset(go);
			else
				HierarchyChanged(go);
		}

		static void MakeAsset(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			roots.Remove(go);
			foreach(Transform child in go.object_transform.children)
				MakeAsset(child.owner);
		}

		static void AwakeTree(Transform t)
		{
			if(t.owner.destroyed || !t.owner.activeInHierarchy)
				return;
			AwakeObject(t.owner);
			foreach(Transform child in t.children.ToArray())
				AwakeTree(child);
		}

		static void AwakeObject(GameObject go)
		{
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if((object)b != null && !b.awoken && !b.destroyed && go.activeInHierarchy)
					Awake(b);
			}
		}

		static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake", false, null);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach(GameObject go in objects)
			{
				foreach(Component c in go.components)
				{
					if(c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && !b.owner.asset && b.owner.activeInHierarchy;
		}

		// Calls a message (public or private, in the class or its bases); false when the behaviour has none.
		internal static bool Call(MonoBehaviour b, string method, bool has_arg, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), method, has_arg, arg);
			if(m == null)
				return false;
			try
			{
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch(TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
			return true;
		}

		static MethodInfo FindMethod(Type type, string name, bool has_arg, object arg)
		{
			string key = type.FullName + ":" + name + ":" + (has_arg ? (arg == null ? "null" : arg.GetType().FullName) : "");
			MethodInfo found;
			if(methods.TryGetValue(key, out found))
				return found;
			MethodInfo none = null;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach(MethodInfo m in t.GetMethods(all_fields))
				{
					if(m.Name != name || m.IsGenericMethod)
						continue;
					ParameterInfo[] p = m.GetParameters();
					if(p.Length == 0 && none == null)
						none = m;
					else if(has_arg && p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
						found = m;
				}
			}
			if(found == null)
				found = none;
			methods[key] = found;
			return found;
		}

		internal static Type FindComponentType(string name)
		{
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch(ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach(Type t in types)
				{
					if(t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						return t;
				}
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if(owner.destroyed || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if(c.owner.destroyed || !c.owner.owner.activeInHierarchy)
			{
				c.done = true;
				return;
			}
			try
			{
				if(!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
				c.done = true;
				return;
			}
			object y = c.routine.Current;
			c.frame = frame;
			c.wait = 0;
			if(y is WaitForSeconds)
			{
				c.wait = 1;
				c.until = Time.time + ((WaitForSeconds)y).seconds;
			}
			else if(y is WaitForEndOfFrame)
			{
				c.wait = 2;
			}
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if((object)obj != null && !obj.destroyed && !destroy_queue.Contains(obj))
				destroy_queue.Add(obj);
		}

		static void DestroyQueued()
		{
			while(destroy_queue.Count > 0)
			{
				Object[] queue = destroy_queue.ToArray();
				destroy_queue.Clear();
				foreach(Object obj in queue)
					DestroyNow(obj);
			}
		}

		/// <summary>
		/// Unlike Unity, destroying here sends no OnDisable or OnDestroy, and a Transform is
		/// skipped silently, where Unity refuses it and logs an error.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if(obj.destroyed || obj is Transform)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if((object)go != null)
			{
				Transform p = go.object_transform.parent_t;
				if((object)p != null)
					p.children.Remove(go.object_transform);
				go.object_transform.parent_t = null;
				roots.Remove(go);
				Kill(go);
			}
			else if((object)comp != null)
			{
				comp.owner.components.Remove(comp);
				comp.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
			foreach(Coroutine c in coroutines)
			{
				if(c.owner.destroyed)
					c.done = true;
			}
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach(Component c in go.components)
				c.destroyed = true;
			foreach(Transform child in go.object_transform.children)
				Kill(child.owner);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject;
			if((object)src == null && original is Component)
				src = ((Component)original).owner;
			if((object)src == null)
				return original.Copy();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject copy = CopyTree(src, null, map, pairs);
			copy.name = src.name + "(Clone)";
			foreach(Component c in pairs)
			{
				Component n = (Component)map[c];
				for(Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					// as Unity serializes: the game's public and [SerializeField] fields; the stand-ins' all
					foreach(FieldInfo f in t.GetFields(all_fields))
						if(f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(EngineHost).Assembly)
							f.SetValue(n, Remap(f.GetValue(c), map, false));
				}
				MonoBehaviour b = n as MonoBehaviour;
				if((object)b != null)
				{
					b.awoken = false;
					b.started = false;
				}
			}
			if(!Deferred)
				AwakeTree(copy.object_transform);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.active_self = src.active_self;
			map[src] = go;
			Transform t = go.object_transform;
			if((object)parent != null)
			{
				roots.Remove(go);
				t.parent_t = parent;
				parent.children.Add(t);
			}
			foreach(Component c in src.components)
			{
				Transform st = c as Transform;
				if((object)st != null)
				{
					map[st] = t;
					t.local_position = st.local_position;
					t.local_rotation = st.local_rotation;
					t.local_scale = st.local_scale;
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = go;
				go.components.Add(n);
				map[c] = n;
				pairs.Add(c);
			}
			foreach(Transform child in src.object_transform.children)
				CopyTree(child.owner, t, map, pairs);
			return go;
		}

		// A field's value in the copy: references into the copied tree go to the copies; lists, arrays and
		// the plain (game or stub) objects in them are copied; delegates on copied targets are rebound.
		static object Remap(object value, Dictionary<object, object> map, bool element)
		{
			if(value == null)
				return null;
			object mapped;
			if(map.TryGetValue(value, out mapped))
				return mapped;
			Type type = value.GetType();
			if(value is Object || value is string || type.IsValueType)
				return value;
			Delegate d = value as Delegate;
			if(d != null)
			{
				Delegate result = null;
				foreach(Delegate one in d.GetInvocationList())
				{
					object target;
					if(one.Target != null && map.TryGetValue(one.Target, out target))
						result = Delegate.Combine(result, Delegate.CreateDelegate(one.GetType(), target, one.Method));
					else
						result = Delegate.Combine(result, one);
				}
				return result;
			}
			Array array = value as Array;
			if(array != null && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for(int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map, true), i);
				return copy;
			}
			if(type == typeof(ArrayList) || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach(object e in (IList)value)
					list.Add(Remap(e, map, true));
				return list;
			}
			bool framework = type.Assembly == typeof(object).Assembly || type.Namespace != null && type.Namespace.StartsWith("System");
			if(framework || !(element || type.IsDefined(typeof(SerializableAttribute), false)))
				return value;
			object plain = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			map[value] = plain;
			for(Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(all_fields))
					f.SetValue(plain, Remap(f.GetValue(value), map, false));
			}
			return plain;
		}
	}
}
