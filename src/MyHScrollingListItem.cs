using UnityEngine;

/// <summary>
/// A plain item of the horizontal test list; its width is set on it.
/// </summary>
public class MyHScrollingListItem : ScrollingListItem
{
	public float size = 300;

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
