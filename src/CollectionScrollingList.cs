/*
 * Keeps the list's camera off except from the start of a tab swap-in to the end of its swap-out,
 * so it renders only while the tab is moving in or shown.
 */
using UnityEngine;

public class CollectionScrollingList : ScrollingList<CollectionScrollingListItem>
{
    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        _camera.enabled = false;
    }

    void UITab_Message_SwapInBegin()
    {
        _camera.enabled = true;
    }

    void UITab_Message_SwapOutEnd()
    {
        _camera.enabled = false;
    }
}
