// Stands in for NGUI: NGUITools (sound, children, destroy, depth) and EventDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	static int mDepthCounter;
	static ConditionalWeakTable<GameObject, object> mDepths = new ConditionalWeakTable<GameObject, object>();

	public static void PlaySound(AudioClip clip)
	{
		if (clip != null && soundVolume > 0f)
		{
			// Only prints the clip name to the console, where NGUI plays the clip through an
			// AudioSource.
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			// NGUI also gives the child the parent's layer and an identity local rotation; this
			// stub sets neither.
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = new Vector3(0f, 0f, 0f);
			t.localScale = new Vector3(1f, 1f, 1f);
		}
		return go;
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.SetActive(false);
			go.transform.parent = null;
		}
		UnityEngine.Object.Destroy(obj);
	}

	public static void BringForward(GameObject go)
	{
		if (go != null)
		{
			// NGUI raises the depth of the object's widgets and panels. This stub only stores a
			// rising counter that UICamera's hit test reads, so the most recent call ranks
			// highest.
			mDepths.AddOrUpdate(go, ++mDepthCounter);
		}
	}

	// the object's depth, else its nearest ancestor's, else 0 (UICamera's hit test)
	internal static int GetDepth(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			object d;
			if (mDepths.TryGetValue(t.gameObject, out d))
			{
				return (int)d;
			}
		}
		return 0;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	MonoBehaviour mTarget;
	string mMethodName;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	public void Execute()
	{
		try
		{
			if (mCallback != null)
			{
				mCallback();
			}
			else if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
			{
				MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m == null)
				{
					Debug.LogError("EventDelegate: no method " + mTarget.GetType().Name + "." + mMethodName);
					return;
				}
				m.Invoke(mTarget, null);
			}
		}
		catch (Exception ex)
		{
			if (ex is TargetInvocationException && ex.InnerException != null)
			{
				ex = ex.InnerException;
			}
			Debug.LogError(ex.ToString());
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
		{
			if (d != null && d.mCallback == callback)
			{
				return;
			}
		}
		list.Add(new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(d => d != null && d.mCallback == callback) > 0;
	}

	// runs a snapshot: delegates may change the list (Set, Remove) while it runs
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate d in list.ToArray())
		{
			if (d != null)
			{
				d.Execute();
			}
		}
	}
}
