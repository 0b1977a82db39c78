/*
 * Base for items in a scrolling list: each item reports its size, reacts to list drags, and calls
 * ListRefreshRequired so the list re-lays out.
 */
using UnityEngine;

public abstract class ScrollingListItem : MonoBehaviour
{
	public System.Action listRefreshRequired;

	protected virtual void Awake()
	{		
	}

	protected void ListRefreshRequired()
	{
		if (null != listRefreshRequired)
			listRefreshRequired();
	}

	public abstract float GetSize();
	public abstract void OnDragListBegan();
	public abstract void OnDragListEnded();
	public abstract void Refresh();
}
