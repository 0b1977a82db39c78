/*
 * Represents one entry of a garage scrolling list: a car or driver kind together with its config
 * items. Ownership is asked of Garage by carId or driverId, depending on type.
 */
using UnityEngine;
using Common;

public class GarageScrollingElement : MyMonoBehaviour
{

	public float cameraY;
	public Button button;
	
	public ConfigData_Garage_Item previewedItem;
	
	public bool hidden;
		
	public Alert alert;
	public GarageItemType type;
	public CarKind carKind;
	public DriverKind driverKind;
	public System.Collections.Generic.List<ConfigData_Garage_Item> items;
	public GameObject tickOwned;
	public GameObject clock;

	/// <summary>
	/// Alert is a plain holder for a root transform and an icon.
	/// </summary>
	public class Alert
	{
		public Transform root;
		
		public SpriteMeshAtlasExt icon;
	}
	
	[Common.Support.Watch]
	public bool previewedItemIsOwned
	{
		get
		{
			// previewedItem must be set, since ItemIsOwned reads its ids.
			return ItemIsOwned(previewedItem);
		}
	}

	[Common.Support.Watch]
	public bool anyItemIsOwned
	{
		get
		{
			// Returns on the first owned item; an empty list gives false.
			int numItems = items.Count;

			for(int i = 0; i < numItems; i++)
			{
				ConfigData_Garage_Item item = items[i];

				if(ItemIsOwned(item))
				{
					return true;
				}
			}

			return false;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	public override string ToString()
	{
		// Cars show carKind and everything else shows driverKind; previewedItem must not be null.
		return string.Format("[GarageScrollingElement: kind={0}, previewedItem={1}, hidden={2}]", type == GarageItemType.Car ? carKind.ToString() : driverKind.ToString(), previewedItem.name, hidden);
	}


	bool ItemIsOwned(ConfigData_Garage_Item item)
	{
		if(type == GarageItemType.Car)
		{
			return Garage.instance.IsCarOwned(item.carId);
		}
		else if(type == GarageItemType.Driver)
		{
			return Garage.instance.IsDriverOwned(item.driverId);
		}

		// Any type other than car or driver counts as not owned.
		return false;
	}
}
