/*
 * Horizontal counterpart of the vertical list test: after one frame it adds nine clones of a
 * single item prefab and lays them out. Tweak actions then refresh, add, insert at the front,
 * remove or scroll to items, calling Refresh after each change.
 */
using UnityEngine;
using System.Collections;
using Common.Support;

public class ScrollingListTestH : MySingletonMonoBehaviour<ScrollingListTestH>
{
	public MyHScrollingList scrollingList;
	public MyHScrollingListItem scrollingListItem;

	protected override void Awake()
	{
		base.Awake();
	}

	IEnumerator Start()
	{
		// Waiting one frame lets every scene object's Start run before items are added.
		yield return null;

		for (int i = 0; i < 9; ++i)
		{
			scrollingList.Add(scrollingListItem.Clone());
		}
		scrollingList.Refresh();
	}

	#region TWEAKS1
	[Tweak()]
	void _Refresh()
	{
		scrollingList.Refresh();
	}

	[Tweak()]
	void _Add()
	{
		scrollingList.Add(scrollingListItem.Clone());
		scrollingList.Refresh();
	}

	[Tweak(Label="Insert At Beginning")]
	void _Insert()
	{
		scrollingList.Insert(0, scrollingListItem.Clone());
		scrollingList.Refresh();
	}

	[Tweak(1, Label="Remove First")]
	[Tweak(2, Label="Remove Middle")]
	[Tweak(3, Label="Remove Last")]
	void _Remove(int which)
	{
		int index = 0;
		switch (which)
		{
			case 2:
				// With nine items, 9 / 2 gives index 4, the exact centre.
				index = scrollingList.GetNumItems() / 2;
				break;
			case 3:
				index = scrollingList.GetNumItems() - 1;
				break;
		}
		MyHScrollingListItem item = scrollingList.GetItem(index);
		scrollingList.Remove(item);
		scrollingList.Refresh();
		// Removed and refreshed first, so the list no longer positions or calls back into the
		// destroyed item.
		Object.Destroy(item.gameObject);
	}

	/// <summary>
	/// Indices beyond the current item count are disabled by _CanGoto.
	/// </summary>
	[Tweak(0, IsEnabled="_CanGoto")]
	[Tweak(1, IsEnabled="_CanGoto")]
	[Tweak(2, IsEnabled="_CanGoto")]
	[Tweak(3, IsEnabled="_CanGoto")]
	[Tweak(4, IsEnabled="_CanGoto")]
	[Tweak(5, IsEnabled="_CanGoto")]
	[Tweak(6, IsEnabled="_CanGoto")]
	[Tweak(7, IsEnabled="_CanGoto")]
	[Tweak(8, IsEnabled="_CanGoto")]
	[Tweak(9, IsEnabled="_CanGoto")]
	[Tweak(10, IsEnabled="_CanGoto")]
	void _GoTo(int index)
	{
		MyHScrollingListItem item = scrollingList.GetItem(index);
		scrollingList.GoTo(item);
	}
	
	bool _CanGoto(int index)
	{
		return index < scrollingList.GetNumItems();
	}
	#endregion
}
