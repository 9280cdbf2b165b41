using UnityEngine;

public class EditFigsDragDrop : UIDragDropItem {

	//----------------------------------------------------------------------
	public void StartDD()
	{
		StartDragging();
	}
	//----------------------------------------------------------------------
	public void OnDragDropStartDD()
	{
		OnDragDropStart();
	}
	//----------------------------------------------------------------------
	public void OnDragDropReleaseDD(GameObject surface)
	{
		OnDragDropRelease(surface);
	}
	//----------------------------------------------------------------------
	public Vector2 GetFreeXYCellDesk(Vector2 pos)
	{
		return pos;
	}
}
