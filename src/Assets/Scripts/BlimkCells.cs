/*
 * Positions a highlight over one square of an 8-by-8 board and makes it flash. SetXYPosGrid turns
 * a column and row into a local position measured from the two corner objects. StartBlimk shows
 * the object and runs an alpha tween whose finish handler keeps reversing the fade while the flag
 * is set. StopBlimk clears the flag, disables the tween and hides the object.
 */
using UnityEngine;

public class BlimkCells : MonoBehaviour {

	private const float c_duration_blimk = 0.4f;

	public GameObject cornerdesk1;
	public GameObject cornerdesk2;

	private Vector2 tp1 = new Vector2();
	private float sizecell = 0.0f;
	private bool fl_blimk = false;

	//----------------------------------------------------------------------
	public void SetXYPosGrid(int x, int y)
	{
		// the cell starts inactive: the board geometry is taken on first use
		if(sizecell == 0.0f)
		{
			// The cell width is an eighth of the horizontal distance between the corners, and it
			// serves as the height too; e.g. corners at x -200 and 200 give 50, so the first cell
			// centre lies 25 in from corner one.
			sizecell = Mathf.Abs((cornerdesk2.transform.localPosition.x - cornerdesk1.transform.localPosition.x) / 8);
			tp1.x = cornerdesk1.transform.localPosition.x + sizecell / 2;
			tp1.y = cornerdesk1.transform.localPosition.y + sizecell / 2;
		}

		Vector3 tv = new Vector3();
		// With those numbers, column 3 lands at 3*50 + (-175) = -25.
		tv.x = (x * sizecell) + tp1.x;
		tv.y = (y * sizecell) + tp1.y;
		tv.z = 0;

		gameObject.transform.localPosition = tv;
	}
	//----------------------------------------------------------------------
	public void StartBlimk()
	{
		fl_blimk = true;
		gameObject.SetActive(true);

		TweenAlpha talfa = GetComponent<TweenAlpha>();
		// Set replaces any earlier handler, so repeated starts do not pile up callbacks.
		EventDelegate.Set(talfa.onFinished, OnFinishedTweenAlpha);
		talfa.enabled = true;
		TweenAlpha.Begin(gameObject, c_duration_blimk, 1.0f);
	}
	//----------------------------------------------------------------------
	public void StopBlimk()
	{
		fl_blimk = false;

		TweenAlpha talfa = GetComponent<TweenAlpha>();
		talfa.enabled = false;
		gameObject.SetActive(false);
	}
	//----------------------------------------------------------------------
	public bool IsBlimk()
	{
		return fl_blimk;
	}
	//----------------------------------------------------------------------
	void OnFinishedTweenAlpha()
	{
		if(!fl_blimk)
			return;

		TweenAlpha talfa = GetComponent<TweenAlpha>();
		// Reverses the last target: after a fade to 0 it fades to 1, otherwise to 0, so the cell
		// pulses until StopBlimk clears the flag.
		TweenAlpha.Begin(gameObject, c_duration_blimk, (talfa.to == 0.0f) ? 1.0f : 0.0f);
	}
}
