/*
 * Wires this object's UIButton to hand the object itself to the save/load dialog when clicked.
 */
using UnityEngine;

//----------------------------------------------------------------------
public class SelectItemPositioGame : MonoBehaviour {
	//---------------------------------------------------------------------- 
	public void AttachNotify()
	{
		UIButton q = gameObject.GetComponent<UIButton>();

		q.onClick.Add (new EventDelegate ());
		// A new delegate is appended and bound by method name, so each AttachNotify call adds
		// another handler.
		q.onClick[q.onClick.Count-1].Set(this, "OnClickItemPosition");
	}
	//----------------------------------------------------------------------
	public void OnClickItemPosition() 
	{
		GameObject gameObject = DialogSaveLoad.GetSelfObject();
		DialogSaveLoad dialog_save_load = gameObject.GetComponent<DialogSaveLoad>();
		dialog_save_load.UpdateClickItemPositionGame(this.gameObject);
	}
}
