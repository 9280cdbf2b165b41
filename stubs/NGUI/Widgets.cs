// Stands in for NGUI: the widgets (UIButton, UIToggle, UISlider, UIInput, UILabel, UISprite, UIGrid, UIScrollView, UIRoot).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public GameObject tweenTarget;
	/// <summary>
	/// These sprite names are only stored. The stub never swaps sprites, while NGUI shows them on
	/// hover and press.
	/// </summary>
	public string hoverSprite;
	public string pressedSprite;

	string mNormalSprite;

	// as NGUI: the collider's state (no collider: the behaviour's)
	public bool isEnabled
	{
		get
		{
			BoxCollider col = GetComponent<BoxCollider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			BoxCollider col = GetComponent<BoxCollider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onPress);
		}
	}

	protected virtual void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	// as NGUI: a toggle in a group is not switched off directly; turning it on turns the group's others off first
	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value || (group != 0 && !value))
			{
				return;
			}
			if (group != 0)
			{
				List<UIToggle> others = new List<UIToggle>();
				foreach (GameObject go in EngineHost.SceneObjects)
				{
					UIToggle t = go.GetComponent<UIToggle>();
					if (t != null && t != this && t.group == group && t.mValue)
					{
						others.Add(t);
					}
				}
				foreach (UIToggle t in others)
				{
					if (t.mValue)
					{
						t.mValue = false;
						EventDelegate.Execute(t.onChange);
					}
				}
			}
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (v != mValue)
			{
				mValue = v;
				EventDelegate.Execute(onChange);
			}
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	// rows left to right, top to bottom, in child order; inactive children skipped
	public void Reposition()
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf)
			{
				continue;
			}
			// Always fills rows from the top left and skips inactive children, while NGUI's grid
			// also offers vertical arrangement, sorting, pivots and a hideInactive switch.
			t.localPosition = new Vector3(cellWidth * x, 0f - cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Both methods do nothing here. NGUI repositions the content inside the panel and refreshes
	/// the scroll bars.
	/// </summary>
	public void UpdatePosition()
	{
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
