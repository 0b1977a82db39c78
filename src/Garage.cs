using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Garage : MonoBehaviour
{
	private static Garage _instance;
	public static Garage instance { get { return _instance; } }

	public static System.Action<PlayerCarId> onSetCarOwned;
	public static System.Action<PlayerCarDriverId> onSetDriverOwned;

	public static System.Action<PlayerCarId> onCarSelected;
	public static System.Action<PlayerCarDriverId> onDriverSelected;

	private Dictionary<PlayerCarId, CarKind> _carToKindMap;
	private Dictionary<PlayerCarDriverId, DriverKind> _driverToKindMap;

	private Dictionary<CarKind, List<PlayerCarId>> _carVariationsMap;
	private Dictionary<DriverKind, List<PlayerCarDriverId>> _driverVariationsMap;



	void Awake()
	{
		_instance = this;
	}

	IEnumerator Start()
	{
		// Waits for config so the garage lists read below are loaded; every lookup here throws or
		// returns null if called before this coroutine finishes.
		yield return StartCoroutine(Config.instance.WaitUntilInitialised());

		_carToKindMap = new Dictionary<PlayerCarId, CarKind>();
		_driverToKindMap = new Dictionary<PlayerCarDriverId, DriverKind>();

		_carVariationsMap = new Dictionary<CarKind, List<PlayerCarId>>();
		_driverVariationsMap = new Dictionary<DriverKind, List<PlayerCarDriverId>>();

		// The dictionary is used through the non-generic IDictionary so one variable can walk all
		// four maps; Add still throws on a duplicate key, so each car id must appear once in the
		// car list.
		var map = (IDictionary)_carToKindMap;
		List<ConfigData_Garage_Item> items = GetItems(GarageItemType.Car);
		var numItems = items.Count;
		{
			for (int i = 0; i < numItems; i++)
			{
				var kind = items[i].carKind;
				var id = items[i].carId;
				map.Add(id, kind);
			}
		}

		// Same rule for drivers: a driver id listed twice in config throws here and leaves the
		// later maps unbuilt.
		map = (IDictionary)_driverToKindMap;
		items = GetItems(GarageItemType.Driver);
		numItems = items.Count;
		{
			for (int i = 0; i < numItems; i++)
			{
				var kind = items[i].driverKind;
				var id = items[i].driverId;
				map.Add(id, kind);
			}
		}

		// Groups variations by kind in config order, so index 0 of each list is the first config
		// entry of that kind. For example, car entries A1, B1, A2 give A -> [A1, A2] and B ->
		// [B1].
		map = (IDictionary)_carVariationsMap;
		items = GetItems(GarageItemType.Car);
		numItems = items.Count;
		{
			for (int i = 0; i < numItems; i++)
			{
				var kind = items[i].carKind;
				var id = items[i].carId;
				
				//ensure there's a List to add stuff to
				if (!map.Contains(kind))
				{
					map.Add(kind, new List<PlayerCarId>(1));
				}
				
				var list = map[kind] as List<PlayerCarId>;
				list.Add(id);
			}
		}

		// Driver variations are grouped the same way, also in config order.
		map = (IDictionary)_driverVariationsMap;
		items = GetItems(GarageItemType.Driver);
		numItems = items.Count;
		{
			for (int i = 0; i < numItems; i++)
			{
				var kind = items[i].driverKind;
				var id = items[i].driverId;
				
				//ensure there's a List to add stuff to
				if (!map.Contains(kind))
				{
					map.Add(kind, new List<PlayerCarDriverId>(1));
				}
				
				var list = map[kind] as List<PlayerCarDriverId>;
				list.Add(id);
			}
		}
	}

	/// <summary>
	/// number of different car-kinds available (different makes of cars)
	/// </summary>
	[Common.Support.Watch]
	public int GetNumCarKinds()
	{
		// Counts only kinds that have at least one config entry, since a kind key is added only
		// when an item of that kind exists.
		return _carVariationsMap.Count;
	}

	/// <summary>
	/// number of different driver-kinds available (different drivers)
	/// </summary>
	[Common.Support.Watch]
	public int GetNumDriverKinds()
	{
		return _driverVariationsMap.Count;
	}

	/// <summary>
	/// get list of different car-kinds (different makes of cars)
	/// note - list can be null in which case a new list will be created and returned
	/// </summary>
	public List<CarKind> GetCarKinds(List<CarKind> dest = null)
	{
		if (dest == null)
		{
			// Key order follows the order in which kinds first appeared in config for this map.
			return _carVariationsMap.Keys.ToList<CarKind>();
		}
		else
		{
			// The caller's list is cleared first, so anything already in it is lost.
			dest.Clear();
			var keys = _carVariationsMap.Keys;
			foreach (var key in keys)
			{
				dest.Add(key);
			}
			return dest;
		}
	}

	/// <summary>
	/// get list of different driver-kinds available (different drivers)
	/// note - list can be null in which case a new list will be created and returned
	/// </summary>
	public List<DriverKind> GetDriverKinds(List<DriverKind> dest = null)
	{
		if (dest == null)
		{
			return _driverVariationsMap.Keys.ToList<DriverKind>();
		}
		else
		{
			dest.Clear();
			var keys = _driverVariationsMap.Keys;
			foreach (var key in keys)
			{
				dest.Add(key);
			}
			return dest;
		}

	}

	/// <summary>
	/// kind of car
	/// </summary>
	public CarKind GetKind(PlayerCarId id)
	{
		// Throws KeyNotFoundException for an id that is not in the car config.
		return _carToKindMap[id];
	}

	/// <summary>
	/// kind of driver
	/// </summary>
	public DriverKind GetKind(PlayerCarDriverId id)
	{
		return _driverToKindMap[id];
	}

	/// <summary>
	/// number of car variations available for a kind of car
	/// ie how many colour-schemes available for a particular kind of car
	/// </summary>
	public int GetNumVariations(CarKind kind)
	{
		return GetVariations(kind).Count;
	}

	/// <summary>
	/// number of driver variations available for a kind of driver
	/// ie how many colour-schemes available for a particular driver
	/// </summary>
	public int GetNumVariations(DriverKind kind)
	{
		return GetVariations(kind).Count;
	}

	/// <summary>
	/// get list of car-variations available for a given kind of car
	/// you can go from 0 to (NumVariations - 1) and use ids returned
	/// </summary>
	public List<PlayerCarId> GetVariations(CarKind kind)
	{
		// Returns the live list held by the garage, so a caller that changes it changes the
		// variations seen by every later call. Throws KeyNotFoundException for a kind with no
		// config entries.
		return _carVariationsMap[kind];
	}

	/// <summary>
	/// get list of driver-variations available for a given kind of driver
	/// you can go from 0 to (NumVariations - 1) and use ids returned
	/// </summary>
	public List<PlayerCarDriverId> GetVariations(DriverKind kind)
	{
		return _driverVariationsMap[kind];
	}

	/// <summary>
	/// get list of items from config
	/// </summary>
	public List<ConfigData_Garage_Item> GetItems()
	{
		return Config.garage.items;
	}

	/// <summary>
	/// get list of items from config
	/// </summary>
	public List<ConfigData_Garage_Item> GetItems(GarageItemType type)
	{
		// Any type other than Car or Driver gives null, and callers that read Count on the result
		// will throw.
		if (type == GarageItemType.Car)
		{
			return Config.garage.carList;
		}
		else if (type == GarageItemType.Driver)
		{
			return Config.garage.driverList;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// get list of items from config
	/// note - list can be null in which case a new list will be created and returned
	/// </summary>
	public List<ConfigData_Garage_Item> GetItems(CarKind kind, List<ConfigData_Garage_Item> dest = null)
	{
		List<ConfigData_Garage_Item> list = Config.garage.carList;
		if (dest == null)
		{
			return list.Where(item => item.carKind == kind).ToList<ConfigData_Garage_Item>();
		}
		else
		{
			dest.Clear();
			var count = list.Count;
			for (int i = 0; i < count; i++)
			{
				var item = list[i];
				if (item.carKind == kind)
					dest.Add(item);
			}
			return dest;
		}
	}

	/// <summary>
	/// get list of items from config
	/// note - list can be null in which case a new list will be created and returned
	/// </summary>
	public List<ConfigData_Garage_Item> GetItems(DriverKind kind, List<ConfigData_Garage_Item> dest = null)
	{
		List<ConfigData_Garage_Item> list = Config.garage.driverList;
		if (dest == null)
		{
			return list.Where(item => item.driverKind == kind).ToList<ConfigData_Garage_Item>();
		}
		else
		{
			dest.Clear();
			var count = list.Count;
			for (int i = 0; i < count; i++)
			{
				var item = list[i];
				if (item.driverKind == kind)
					dest.Add(item);
			}
			return dest;
		}
	}

	/// <summary>
	/// get config item
	/// </summary>
	public ConfigData_Garage_Item GetItem(CarKind kind, PlayerCarId id)
	{
		// Returns null when no entry matches both the kind and the id.
		return Config.garage.carList.FirstOrDefault((item) => (item.carKind == kind) && (item.carId == id));
	}

	/// <summary>
	/// get config item
	/// </summary>
	public ConfigData_Garage_Item GetItem(DriverKind kind, PlayerCarDriverId id)
	{
		return Config.garage.driverList.FirstOrDefault((item) => (item.driverKind == kind) && (item.driverId == id));
	}

	/// <summary>
	/// assuming a set of car-variations for a kind of car
	/// get the id of a car-variation that the user currently has selected
	/// </summary>
	public PlayerCarId GetCurrentVariation(CarKind kind)
	{
		// The saved selection is keyed by the enum's int value, so renumbering CarKind would point
		// existing saves at a different kind.
		int index = (int)kind;
		var currentCarVariations = PersistentData.garage.currentCarVariations;
		//if nothing available for this car, make sure to add at least 1
		if (!currentCarVariations.ContainsKey(index))
		{
			// The first variation in config order becomes the default, and it is written into
			// persistent data on this read. Throws if the kind has no variations.
			var list = GetVariations(kind);
			var id = list[0];
			currentCarVariations.Add(index, id);
			return id;
		}
		else
		{
			return currentCarVariations[index];
		}
	}

	/// <summary>
	/// assuming a set of driver-variations for a kind of driver
	/// get the id of a driver-variation that the user currently has selected
	/// </summary>
	public PlayerCarDriverId GetCurrentVariation(DriverKind kind)
	{
		// Keyed by the int value of DriverKind, the same as for cars.
		int index = (int)kind;
		var currentDriverVariations = PersistentData.garage.currentDriverVariations;
		//if nothing available for this driver, make sure to add at least 1
		if (!currentDriverVariations.ContainsKey(index))
		{
			// Defaults to the first driver variation and stores it; throws if the kind has no
			// variations.
			var list = GetVariations(kind);
			var id = list[0];
			currentDriverVariations.Add(index, id);
			return id;
		}
		else
		{
			return currentDriverVariations[index];
		}
	}

	/// <summary>
	/// set the car-variation that is current selected for a kind of car
	/// </summary>
	public void SetCurrentVariation(CarKind kind, PlayerCarId id)
	{
		var index = (int)kind;
		var currentCarVariations = PersistentData.garage.currentCarVariations;
		// The id is not checked against the kind's variations, so any id can be stored.
		if (!currentCarVariations.ContainsKey(index))
		{
			currentCarVariations.Add(index, id);
		}
		else
		{
			currentCarVariations[index] = id;
		}
	}

	/// <summary>
	/// set the driver-variation that is current selected for a kind of driver
	/// </summary>
	public void SetCurrentVariation(DriverKind kind, PlayerCarDriverId id)
	{
		var index = (int)kind;
		var currentDriverVariations = PersistentData.garage.currentDriverVariations;
		if (!currentDriverVariations.ContainsKey(index))
		{
			currentDriverVariations.Add(index, id);
		}
		else
		{
			currentDriverVariations[index] = id;
		}
	}

	/// <summary>
	/// number of cars user has bought
	/// </summary>
	public int GetNumCarsOwned()
	{
		return PlayerCarHelper.GetNumCarsOwned();
	}

	/// <summary>
	/// number of drivers user has bought
	/// </summary>
	public int GetNumDriversOwned()
	{
		return PlayerCarHelper.GetNumDriversOwned();
	}

	/// <summary>
	/// mark car as owned by user and notify listeners
	/// note - does nothing if the car is already owned
	/// </summary>
	public void SetCarOwned(PlayerCarId id)
	{
		// The check stops the event firing twice for one car, so listeners see a car become owned
		// only once.
		if (!IsCarOwned(id))
		{
			PlayerCarHelper.SetCarOwned(id);
			
			if (onSetCarOwned != null)
			{
				onSetCarOwned(id);
			}
		}
	}

	/// <summary>
	/// mark driver as owned by user and notify listeners
	/// note - does nothing if the driver is already owned
	/// </summary>
	public void SetDriverOwned(PlayerCarDriverId id)
	{
		if (!IsDriverOwned(id))
		{
			// The event fires only after ownership is stored, so listeners that query
			// IsDriverOwned see true.
			PlayerCarHelper.SetDriverOwned(id);
			
			if (onSetDriverOwned != null)
			{
				onSetDriverOwned(id);
			}
		}
	}

	/// <summary>
	/// did user pay for this car (permanent ownership - not temporary like locked car)
	/// note - unlike IsCarLocked - a car that is promotional and unknown to
	/// user will return False since they don't own it
	/// </summary>
	public bool IsCarOwned(PlayerCarId id)
	{
		return PlayerCarHelper.IsCarOwned(id);
	}

	/// <summary>
	/// did user pay for this driver (permanent ownership - not temporary like locked driver)
	/// note - unlike IsDriverLocked - a driver that is promotional and unknown to
	/// user will return False since they don't own it
	/// </summary>
	public bool IsDriverOwned(PlayerCarDriverId id)
	{
		return PlayerCarHelper.IsDriverOwned(id);
	}

	/// <summary>
	/// select car and notify listeners
	/// note - does nothing if the car is already selected
	/// </summary>
	public void SelectCar(PlayerCarId id)
	{
		// Reselecting the current car skips both the store and the event.
		if (PlayerCarHelper.GetSelectedCar() != id)
		{
			PlayerCarHelper.SetSelectedCar(id);
			
			if (onCarSelected != null)
			{
				onCarSelected(id);
			}
		}
		else
		{
			//already the selected-car
			//ignore
		}
	}

	/// <summary>
	/// select driver and notify listeners
	/// note - does nothing if the driver is already selected
	/// </summary>
	public void SelectDriver(PlayerCarDriverId id)
	{
		if (PlayerCarHelper.GetSelectedDriver() != id)
		{
			PlayerCarHelper.SetSelectedDriver(id);
			
			if (onDriverSelected != null)
			{
				onDriverSelected(id);
			}
		}
		else
		{
			//already the selected-driver
			//ignore
		}
	}

	/// <summary>
	/// number of cars user can pick from
	/// non-promo cars count towards the total simply because they're in the garage for all to able to select
	/// promo items only count if the user owns them
	/// </summary>
	public int GetNumCarsAvailable()
	{
		var items = GetItems(GarageItemType.Car);
		var numCars = 0;
		for (int i = 0; i < items.Count; i++)
		{
			var item = items[i];
			// A non-promo car always counts; a promo car counts only once owned. For example, 3
			// normal cars and 2 promo cars with 1 owned gives 4.
			if (IsCarOwned(item.carId) || !item.promo)
				numCars++;
		}

		return numCars;
	}

	/// <summary>
	/// number of drivers user can pick from
	/// non-promo drivers count towards the total simply because they're in the garage for all to able to select
	/// promo items only count if the user owns them
	/// </summary>
	public int GetNumDriversAvailable()
	{
		var items = GetItems(GarageItemType.Driver);
		var numDrivers = 0;
		for (int i = 0; i < items.Count; i++)
		{
			var item = items[i];
			if (IsDriverOwned(item.driverId) || !item.promo)
				numDrivers++;
		}
		
		return numDrivers;
	}

	/// <summary>
	/// is car coming soon (you can't use the car yet - it's weeks away perhaps)
	/// </summary>
	public bool IsCarComingSoon(PlayerCarId id)
	{
		var items = GetItems(GarageItemType.Car);
		// True only when some entry with this id has comingSoon set; an unknown id gives false.
		return null != items.FindFirstOrDefault(item => (item.carId == id) && item.comingSoon);
	}

	/// <summary>
	/// is driver coming soon (you can't use the driver yet - it's weeks away perhaps)
	/// </summary>
	public bool IsDriverComingSoon(PlayerCarDriverId id)
	{
		var items = GetItems(GarageItemType.Driver);
		return null != items.FindFirstOrDefault(item => (item.driverId == id) && item.comingSoon);
	}
}
