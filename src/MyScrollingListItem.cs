using UnityEngine;

/// <summary>
/// A plain item of the vertical test list (a title or a button); its height is set on it.
/// </summary>
public class MyScrollingListItem : ScrollingListItem
{
	public float size = 200;

	public override float GetSize()
	{
		return size;
	}

	public override void OnDragListBegan()
	{
	}

	public override void OnDragListEnded()
	{
	}

	public override void Refresh()
	{
	}
}
