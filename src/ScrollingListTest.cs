/*
 * Fills a vertical scrolling list with clones of two item prefabs and exposes tweak actions to
 * refresh, add, insert, remove and scroll to items. Every action that changes the item set calls
 * Refresh afterwards, so item positions and scroll limits are recomputed.
 */
using UnityEngine;
using System.Collections;
using Common.Support;

public class ScrollingListTest : MySingletonMonoBehaviour<ScrollingListTest>
{
	public MyVScrollingList scrollingList;
	public MyScrollingListItem scrollingListItem1;
	public MyScrollingListItem scrollingListItem2;

	protected override void Awake()
	{
		base.Awake();
	}

	IEnumerator Start()
	{
		// update at 60fps
		Application.targetFrameRate = 60;
		// Defers the rest of Start to the next frame, after every scene object's Start has run.
		yield return null;

		MyInput.instance.PushInputLayer(InputLayer.UI);

		scrollingList.Add(scrollingListItem1.Clone());
		for (int i = 0; i < 10; ++i)
		{
			scrollingList.Add(scrollingListItem2.Clone());
		}
		// One Refresh after all eleven adds lays out the items and sets the scroll limits once.
		scrollingList.Refresh();
	}

	#region TWEAKS1
	[Tweak()]
	void _Refresh()
	{
		scrollingList.Refresh();
	}

	[Tweak(1, Label="Add Title")]
	[Tweak(2, Label="Add Button")]
	void _Add(int type)
	{
		switch (type)
		{
			case 1:
				scrollingList.Add(scrollingListItem1.Clone());
				break;
			case 2:
				scrollingList.Add(scrollingListItem2.Clone());
				break;
		}
		scrollingList.Refresh();
	}

	[Tweak(Label="Insert Title At Beginning")]
	void _Insert()
	{
		scrollingList.Insert(0, scrollingListItem1.Clone());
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
				// Middle index uses integer division: with 11 items, 11 / 2 gives 5.
				index = scrollingList.GetNumItems() / 2;
				break;
			case 3:
				index = scrollingList.GetNumItems() - 1;
				break;
		}
		MyScrollingListItem item = scrollingList.GetItem(index);
		scrollingList.Remove(item);
		scrollingList.Refresh();
		// Destroyed only after Remove, which unparents the item and unsubscribes its refresh
		// callback.
		Object.Destroy(item.gameObject);
	}

	/// <summary>
	/// Tweak values 0 to 10 are item indices; _CanGoto disables any index at or past the current
	/// item count.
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
		MyScrollingListItem item = scrollingList.GetItem(index);
		scrollingList.GoTo(item);
	}
	
	bool _CanGoto(int index)
	{
		return index < scrollingList.GetNumItems();
	}
	#endregion
}
