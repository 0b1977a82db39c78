using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage's row of variation buttons for the highlighted car or driver kind: one button per
/// variation, showing the variation's sprite, with marks for the equipped variation, the owned
/// ones and the owned ones not equipped. The button being previewed is shown selected.
/// </summary>
public class VariationSelector : MyMonoBehaviour
{
	/// <summary>
	/// The index of the variation button touched.
	/// </summary>
	public Action<int> onButton;

	// One of each per variation slot, left to right; slots past the kind's variations are hidden.
	public Button[] buttons;
	public SpriteMeshAtlasExt[] selectedMarks;
	public SpriteMeshAtlasExt[] ownedMarks;
	public SpriteMeshAtlasExt[] ownedButNotSelectedMarks;

	void Start()
	{
		for (int i = 0; i < buttons.Length; ++i) {
			int index = i;
			buttons[i].onTouchEnded += (button, touch) =>
			{
				if (onButton != null) {
					onButton(index);
				}
			};
		}
	}

	public void SetVariations(List<PlayerCarId> variations)
	{
		SetVariations(variations.ConvertAll(id => id.ToString()));
	}

	public void SetVariations(List<PlayerCarDriverId> variations)
	{
		SetVariations(variations.ConvertAll(id => id.ToString()));
	}

	void SetVariations(List<string> elementNames)
	{
		for (int i = 0; i < buttons.Length; ++i) {
			bool used = i < elementNames.Count;
			buttons[i].gameObject.SetActive(used);
			if (used) {
				UIHelper.SetElement(buttons[i].upSprite, elementNames[i]);
			}
		}
	}

	public void SetVariationSelected(int index, bool value)
	{
		selectedMarks[index].visible = value;
	}

	public void SetVariationOwned(int index, bool value)
	{
		ownedMarks[index].visible = value;
	}

	public void SetVariationOwnedButNotSelected(int index, bool value)
	{
		ownedButNotSelectedMarks[index].visible = value;
	}

	/// <summary>
	/// The variation being previewed; -1 for none.
	/// </summary>
	public int selectedButton {
		set {
			for (int i = 0; i < buttons.Length; ++i) {
				buttons[i].isSelected = (i == value);
			}
		}
	}
}
