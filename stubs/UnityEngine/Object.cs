// Stands in for UnityEngine's Object, GameObject, Component, Behaviour and MonoBehaviour (with coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Mirrors Unity's object model on plain lists: a GameObject owns its components and its
	/// Transform, reports them to EngineHost, and once destroyed compares equal to null.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		string object_name = "";

		public virtual string name
		{
			get { return object_name; }
			set { object_name = value; }
		}

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original);
		}

		public static void Destroy(Object obj)
		{
			EngineHost.QueueDestroy(obj);
		}

		/// <summary>
		/// The flag only protects a root object, because scene loads destroy roots; Unity warns
		/// about a non-root object, while this stub marks it silently.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if((object)go == null && target is Component)
				go = ((Component)target).owner;
			if((object)go != null)
				go.keep = true;
		}

		internal Object Copy()
		{
			return (Object)MemberwiseClone();
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = (object)a == null || a.destroyed;
			bool b_null = (object)b == null || b.destroyed;
			if(a_null || b_null)
				return a_null && b_null;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform object_transform;
		internal bool active_self = true;
		internal bool asset;
		internal bool keep;

		public GameObject(string name)
		{
			this.name = name;
			object_transform = new Transform();
			object_transform.owner = this;
			components.Add(object_transform);
			EngineHost.Created(this);
		}

		public Transform transform
		{
			get { return object_transform; }
		}

		public bool activeSelf
		{
			get { return active_self; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = object_transform.parent_t;
				return active_self && ((object)p == null || p.owner.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if(active_self == value)
				return;
			active_self = value;
			EngineHost.HierarchyChanged(this);
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components)
			{
				if(c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
			{
				if(type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Add(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = EngineHost.FindComponentType(className);
			if(type == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return Add(type);
		}

		internal Component Add(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			EngineHost.Added(c);
			return c;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(object_transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if(!inactive && !t.owner.activeInHierarchy)
				return;
			foreach(Component c in t.owner.components)
			{
				if(c is T)
					list.Add((T)(object)c);
			}
			foreach(Transform child in t.children)
				Collect(child, inactive, list);
		}

		/// <summary>
		/// Matches the whole name only; Unity's Find also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach(GameObject go in EngineHost.SceneObjects)
			{
				if(go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Send(methodName, false, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, true, value);
		}

		/// <summary>
		/// A message that no behaviour handles is dropped silently here, whereas Unity's default
		/// SendMessage logs an error.
		/// </summary>
		void Send(string method, bool has_arg, object arg)
		{
			if(destroyed || !activeInHierarchy)
				return;
			foreach(Component c in components.ToArray())
			{
				if(c is MonoBehaviour && !c.destroyed)
					EngineHost.Call((MonoBehaviour)c, method, has_arg, arg);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.object_transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int wait;	// 0: next frame, 1: seconds, 2: end of frame
		internal float until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}
}
