using UnityEngine;

/// <summary>
/// The horizontal list of the horizontal list test scene: items run rightward.
/// </summary>
public class MyHScrollingList : ScrollingList<MyHScrollingListItem>
{
	protected override void Awake()
	{
		orientation = ScrollingListOrientation.Horizontal;
		base.Awake();
	}
}
