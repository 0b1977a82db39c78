/*
 * Keeps one garage list's elements with its selected and highlighted entries, and switches all
 * element buttons between disabled and enabled.
 */
using UnityEngine;
using Common;

using System.Collections.Generic;

public class GarageScrollingList : MyMonoBehaviour
{
	public GarageItemType type;
	public GarageScrollingElement selected;
	public GarageScrollingElement highlighted;
	public List<GarageScrollingElement> elements;

	bool _elementsDisabled;

	public void SetElementsDisabled(bool disabled)
	{
		// The buttons are only touched when the flag changes. Because the flag starts false, an
		// early call with false does nothing.
		if(_elementsDisabled != disabled)
		{
			for(int i = 0; i < elements.Count; i++)
			{
				GarageScrollingElement e = elements[i];
				
				e.button.isDisabled = disabled;
			}

			_elementsDisabled = disabled;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	public override string ToString()
	{
		return string.Format("[GarageScrollingList type={0}, selected={1}, highlighted={2}, count={3}]", type, selected, highlighted, elements.Count);
	}
}
