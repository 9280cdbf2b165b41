// Stands in for NGUI: the tweens (UITweener, TweenPosition, TweenAlpha), run frame by frame.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;

	// each frame while enabled; when done: the end value, disabled, then onFinished once (it may Begin again)
	protected void Update()
	{
		// There is no delay, curve or loop style as in NGUI: the factor grows linearly with
		// Time.deltaTime and stops at 1.
		mFactor = duration > 0f ? mFactor + Time.deltaTime / duration : 1f;
		if (mFactor < 1f)
		{
			Sample(mFactor);
			return;
		}
		mFactor = 1f;
		Sample(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void Sample(float factor);

	protected void Restart(float duration)
	{
		this.duration = duration;
		mFactor = 0f;
		enabled = true;
	}

	protected static float Lerp(float from, float to, float factor)
	{
		return factor >= 1f ? to : from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = new Vector3(Lerp(from.x, to.x, factor), Lerp(from.y, to.y, factor), Lerp(from.z, to.z, factor));
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = go.GetComponent<TweenPosition>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenPosition>();
		}
		comp.from = comp.transform.localPosition;
		comp.to = pos;
		comp.Restart(duration);
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	public float value
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	protected override void Sample(float factor)
	{
		// Only stores the value. NGUI's TweenAlpha applies it to the alpha of the object's widget
		// or panel.
		mAlpha = Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenAlpha>();
		}
		comp.from = comp.value;
		comp.to = alpha;
		comp.Restart(duration);
		return comp;
	}
}
