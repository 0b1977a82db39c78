/*
 * Shows the prize quantities for a normal or special fridge. Show activates the popup, moves it to
 * y 0, pushes the popup input layer, swaps the icon and fills the labels by prize id. Closing pops
 * the layer, restores the position saved in Awake and deactivates.
 */
using System.Collections.Generic;

using UnityEngine;

using Common;

public class FridgePrizesPopup : MySingletonMonoBehaviour<FridgePrizesPopup>
{
	public Button closeButton;
	
	public SpriteMeshAtlasExt fridgeIcon;
	public SpriteMeshAtlasExt specialFridgeIcon;
	
	public SpriteMeshGlyphExt[] quantityLabels;

	Vector3 _inactiveLocalPos;
		
	protected override void Awake()
	{
		base.Awake();
		
		// The editor position is saved so closing can put the popup back there.
		_inactiveLocalPos = localPosition;
	}
	
	void Start()
	{
		closeButton.onTouchEnded += OnClose;

		// The close handler is hooked before deactivating, so it is already in place when Show
		// reactivates the object.
		gameObject.SetActive(false);
	}
	
	public void Show(bool special)
	{
		gameObject.SetActive(true);
		
		localPositionY = 0;
		
		MyInput.instance.PushInputLayer(InputLayer.Popup);
		
		specialFridgeIcon.visible = special;
		fridgeIcon.visible = !special;

		List<ConfigData_MysteryBox_Prize> prizeList = special ? Config.mysteryBox.specialPrizeList : Config.mysteryBox.prizeList;

		foreach(ConfigData_MysteryBox_Prize prize in prizeList)
		{
			int id = prize.id;

			// Prize id 0 gets no "x" prefix, and every other id does, so a quantity of 500 with id
			// 2 shows "x" plus the formatted 500. Each id must be a valid index into
			// quantityLabels.
			string s = string.Format("{0}{1}", id == 0 ? string.Empty : "x", Helper.FormatNumber(prize.quantity));
			
			UIHelper.SetText(quantityLabels[id], s);
		}
	}
	
	void OnClose(Button button, MyTouch touch)
	{
		MyInput.instance.PopInputLayer();
		
		localPosition = _inactiveLocalPos;
		
		gameObject.SetActive(false);
	}
	
	[ContextMenu("Show Normal")]
	void ShowNormal()
	{
		Show(false);
	}
	
	[ContextMenu("Show Special")]
	void ShowSpecial()
	{
		Show(true);
	}
}
