/*
 * Builds a vertical scrolling list of free-stuff boxes from the config entries the FreeStuff
 * singleton allows, and keeps that list laid out. Start creates every box once, and Refresh
 * restacks only the active boxes and recomputes the scroll limit. Scrolling disables the buttons
 * until the touch finishes. A tap, resuming the app, showing the tab or a newly available video ad
 * each trigger Refresh.
 */
using System;
using System.Collections.Generic;
using Common.Support;
using UnityEngine;

public class FreeTab : UITab
{
	public FreeStuffBox prefab;
	public Transform listRoot;

	private List<Element> _elements;
	private bool _elementsDisabled;
	/// <summary>
	/// Vertical distance between boxes, so each box sits 250 units below the one before it.
	/// </summary>
	private float _yStep = 250;
	/// <summary>
	/// Kept so that OnDestroy can remove the same delegate from the static event.
	/// </summary>
	private Action _onVideoAdBecameAvailable;

	public FreeTab() : base() {}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		var items = Config.freeStuff.list;
		_elements = new List<Element>(items.Count);
		var posY = 0f;
		foreach (var item in items) {
			if (!MySingletonMonoBehaviour<FreeStuff>.instance.CanShowItem(item)) {
				continue; // skip
			}
			var box = Helper.Instantiate<FreeStuffBox>(prefab, listRoot, new Vector3(0, posY, 0));
			box.SetItem(item);
			box.button.onTouchEnded += (Button button, MyTouch touch) =>
			{
				OnTouchEnded(box);
			};
			var element = new Element();
			element.freeStuffBox = box;
			_elements.Add(element);
			posY -= _yStep;
		}

		// Scroll floor: with five boxes and listRoot at y 0, posY is -1250 and min is -450, while
		// short lists clamp to 0 and do not scroll.
		cameraScroller.min = Mathf.Min(0, listRoot.localPosition.y + posY + 800);

		cameraScroller.onTouchMoving += delegate()
		{
			SetElementsDisabled(true);
		};
		cameraScroller.onTouchFinished += delegate()
		{
			Refresh();
		};

		FreeStuff.onVideoAdBecameAvailable += _onVideoAdBecameAvailable = delegate()
		{
			// Hidden tabs skip the update, because Show refreshes when the tab reappears.
			if (base.gameObject.activeInHierarchy) {
				Refresh();
			}
		};
	}

	private void OnDestroy()
	{
		FreeStuff.onVideoAdBecameAvailable -= _onVideoAdBecameAvailable;
	}

	private void OnApplicationPause(bool isPaused)
	{
		if (!isPaused)
		{
			Refresh();
		}
	}

	public override void Show()
	{
		base.Show();
		Refresh();
	}

	public override void Refresh()
	{
		SetElementsDisabled(false);
		base.Refresh();
		var posY = 0f;
		for (var i = 0; i < _elements.Count; ++i) {
			var element = _elements[i];
			var freeStuffBox = element.freeStuffBox;
			// Hidden one-time boxes leave no gap, since posY only advances for active boxes.
			if (!freeStuffBox.gameObject.activeInHierarchy) {
				continue; // skip
			}
			freeStuffBox.localPositionY = posY;
			posY -= _yStep;
		}
		cameraScroller.min = Mathf.Min(0, listRoot.localPosition.y + posY + 800);
	}

	private void SetElementsDisabled(bool disabled)
	{
		// The guard avoids touching every button on each scroll move.
		if (_elementsDisabled != disabled) {
			for (var i = 0; i < _elements.Count; ++i) {
				var element = _elements[i];
				element.freeStuffBox.button.isDisabled = disabled;
			}
			_elementsDisabled = disabled;
		}
	}

	private void OnTouchEnded(FreeStuffBox freeStuffBox)
	{
		var item = freeStuffBox.item;
		MySingletonMonoBehaviour<FreeStuff>.instance.ItemWasClicked(item);
		if (item.oneTimeOnly) {
			// The box is deactivated before Refresh, so the restacking leaves it out.
			freeStuffBox.gameObject.SetActive(false);
		}
		Refresh();
	}

	// MARK: - Tweaks

	[Tweak]
	void _Refresh()
	{
		Refresh();
	}

	class Element
	{
		public FreeStuffBox freeStuffBox;
	}
}
