/*
 * A spinning busy sign with one static instance: Awake records it and hooks its fade tween, Update
 * turns it, StartShowAnimR shows it and fades it in, StopShowAnimR fades it out or hides it at
 * once, and the end of a fade to zero hides it. The static calls do nothing before an instance has
 * woken.
 */
using UnityEngine;

public class AnimationR : MonoBehaviour {

	public const float c_duration_tween_alfa = 0.3f;
	private const float c_speed_rotation = 180.0f;	// degrees a second

	private static AnimationR self_anim = null;

	void Awake()
	{
		self_anim = this;

		TweenAlpha talfa = GetComponent<TweenAlpha>();
		EventDelegate.Set(talfa.onFinished, OnFinishedTweenAlpha);
	}
	//----------------------------------------------------------------------
	void Update()
	{
		// Turns 180 degrees a second in the negative z direction: at 0.02 s a frame, that is 3.6
		// degrees a frame.
		transform.Rotate(0, 0, -c_speed_rotation * Time.deltaTime);
	}
	//----------------------------------------------------------------------
	public static void StartShowAnimR()
	{
		if(self_anim == null)
			return;

		GameObject go = self_anim.gameObject;
		go.SetActive(true);

		TweenAlpha talfa = go.GetComponent<TweenAlpha>();
		talfa.enabled = true;
		TweenAlpha.Begin(go, c_duration_tween_alfa, 1.0f);
	}
	//----------------------------------------------------------------------
	// fade: seconds of the fade out, 0 hides at once
	public static void StopShowAnimR(float fade)
	{
		if(self_anim == null)
			return;

		GameObject go = self_anim.gameObject;
		TweenAlpha talfa = go.GetComponent<TweenAlpha>();
		// A sign that is already hidden, or a fade of 0, is hidden right away with its tween
		// stopped, so no running fade-in can show it again.
		if(fade <= 0.0f || !go.activeSelf)
		{
			talfa.enabled = false;
			go.SetActive(false);
			return;
		}

		talfa.enabled = true;
		TweenAlpha.Begin(go, fade, 0.0f);
	}
	//----------------------------------------------------------------------
	public static GameObject GetAnimRObject()
	{
		return (self_anim != null) ? self_anim.gameObject : null;
	}
	//----------------------------------------------------------------------
	void OnFinishedTweenAlpha()
	{
		TweenAlpha talfa = GetComponent<TweenAlpha>();
		// Only a fade to zero hides the object; the end of a fade-in leaves it shown.
		if(talfa.to == 0.0f)
			gameObject.SetActive(false);
	}
}
