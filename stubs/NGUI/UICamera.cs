// Stands in for NGUI: UICamera (taps and drags to messages), UIEventTrigger, UIDragObject, UIDragDropItem.
using System.Collections.Generic;
using UnityEngine;

public static class UICamera
{
	public static GameObject hoveredObject;

	// the object being dragged: UIDragDropItem swaps in its clone
	internal static GameObject mDragged;

	const float c_drag_threshold = 5f;

	static bool mInstalled;
	static bool mHeld;
	static bool mDragStarted;
	static GameObject mPressed;
	static Vector2 mPressPos;
	static Vector2 mLastPos;

	public static void Install()
	{
		if (!mInstalled)
		{
			mInstalled = true;
			EngineHost.onInput += OnInput;
		}
	}

	// the host's `click NAME`: no hit test
	public static void Press(GameObject go)
	{
		hoveredObject = go;
		if (go)
		{
			go.SendMessage("OnPress", true);
		}
		if (go)
		{
			go.SendMessage("OnPress", false);
		}
	}

	public static void Click(GameObject go)
	{
		Press(go);
		if (go)
		{
			go.SendMessage("OnClick");
		}
	}

	static void OnInput()
	{
		Vector3 mp = Input.mousePosition;
		Vector2 pos = new Vector2(mp.x, mp.y);
		// Only the left mouse button is read, while NGUI also handles touches and the right and
		// middle buttons.
		if (Input.GetMouseButtonDown(0))
		{
			mHeld = true;
			mDragStarted = false;
			mDragged = null;
			mPressPos = pos;
			mLastPos = pos;
			mPressed = HitTest(pos, null);
			hoveredObject = mPressed;
			if (mPressed)
			{
				mPressed.SendMessage("OnPress", true);
			}
		}
		else if (mHeld)
		{
			Move(pos);
		}
		if (mHeld && Input.GetMouseButtonUp(0))
		{
			Release(pos);
		}
	}

	static void Move(Vector2 pos)
	{
		if (!mPressed)
		{
			return;
		}
		if (!mDragStarted)
		{
			float dx = pos.x - mPressPos.x;
			float dy = pos.y - mPressPos.y;
			if (dx * dx + dy * dy <= c_drag_threshold * c_drag_threshold)
			{
				return;
			}
			mDragStarted = true;
			mDragged = mPressed;
			mDragged.SendMessage("OnDragStart");
			mLastPos = mPressPos;
		}
		// While moving, only the dragged object gets messages and hoveredObject is not updated.
		// NGUI also sends OnDragOver and OnDragOut to objects under the pointer.
		if ((pos.x != mLastPos.x || pos.y != mLastPos.y) && mDragged)
		{
			mDragged.SendMessage("OnDrag", new Vector2(pos.x - mLastPos.x, pos.y - mLastPos.y));
		}
		mLastPos = pos;
	}

	// NGUI's order: OnDragEnd, OnPress(false), then OnClick (not dragged) or OnDrop (dragged)
	static void Release(Vector2 pos)
	{
		mHeld = false;
		GameObject pressed = mPressed;
		GameObject dragged = mDragStarted ? mDragged : null;
		bool wasDragged = mDragStarted;
		mPressed = null;
		mDragged = null;
		mDragStarted = false;
		hoveredObject = HitTest(pos, dragged);
		GameObject surface = hoveredObject;
		if (dragged)
		{
			dragged.SendMessage("OnDragEnd");
		}
		if (pressed)
		{
			pressed.SendMessage("OnPress", false);
		}
		if (!wasDragged)
		{
			if (pressed)
			{
				pressed.SendMessage("OnClick");
			}
		}
		else if (surface && dragged)
		{
			surface.SendMessage("OnDrop", dragged);
		}
	}

	// the topmost enabled BoxCollider under the point: highest depth, then latest in scene order
	static GameObject HitTest(Vector2 pos, GameObject exclude)
	{
		GameObject best = null;
		int bestDepth = 0;
		foreach (GameObject go in EngineHost.SceneObjects)
		{
			if (!go || !go.activeInHierarchy)
			{
				continue;
			}
			BoxCollider col = go.GetComponent<BoxCollider>();
			if (col == null || !col.enabled || IsWithin(go, exclude))
			{
				continue;
			}
			// Tests only the x and y of position, scale and collider, ignoring rotation and the
			// camera, where NGUI raycasts from its camera through the physics colliders.
			Vector3 p = go.transform.position;
			Vector3 s = go.transform.lossyScale;
			float cx = p.x + col.center.x * s.x;
			float cy = p.y + col.center.y * s.y;
			float hw = Mathf.Abs(col.size.x * s.x) * 0.5f;
			float hh = Mathf.Abs(col.size.y * s.y) * 0.5f;
			if (pos.x < cx - hw || pos.x > cx + hw || pos.y < cy - hh || pos.y > cy + hh)
			{
				continue;
			}
			int depth = NGUITools.GetDepth(go);
			if (best == null || depth >= bestDepth)
			{
				best = go;
				bestDepth = depth;
			}
		}
		return best;
	}

	static bool IsWithin(GameObject go, GameObject root)
	{
		if (!root)
		{
			return false;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t == root.transform)
			{
				return true;
			}
		}
		return false;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}

	void OnDragStart()
	{
		EventDelegate.Execute(onDragStart);
	}

	void OnDragEnd()
	{
		EventDelegate.Execute(onDragEnd);
	}
}

public class UIDragObject : MonoBehaviour
{
	public Transform target;

	void OnDrag(Vector2 delta)
	{
		Transform t = target != null ? target : transform;
		Vector3 p = t.position;
		// Adds the screen delta straight to the world position, where NGUI projects the drag
		// through the camera onto a plane and can apply momentum.
		t.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
	}
}

// the subclass (EditFigsDragDrop) decides where the item goes on release
public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag;

	bool mDragging;

	protected virtual void OnDragStart()
	{
		StartDragging();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging)
		{
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
		}
	}

	protected virtual void OnDragEnd()
	{
		if (mDragging)
		{
			OnDragDropRelease(UICamera.hoveredObject);
		}
	}

	// cloneOnDrag: a copy (cloneOnDrag off) is made beside the item and dragged instead
	protected virtual void StartDragging()
	{
		if (mDragging)
		{
			return;
		}
		if (cloneOnDrag && transform.parent != null)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			item.cloneOnDrag = false;
			if (UICamera.mDragged == gameObject)
			{
				UICamera.mDragged = clone;
			}
			item.OnDragDropStart();
		}
		else
		{
			OnDragDropStart();
		}
	}

	protected virtual void OnDragDropStart()
	{
		mDragging = true;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
	}
}
