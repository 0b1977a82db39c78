using UnityEngine;

/// <summary>
/// The vertical list of the list test scene: items stack downward.
/// </summary>
public class MyVScrollingList : ScrollingList<MyScrollingListItem>
{
	protected override void Awake()
	{
		orientation = ScrollingListOrientation.Vertical;
		base.Awake();
	}
}
