using UnityEngine;

/// <summary>
/// The player's cars and drivers as the save keeps them (PersistentData.garage): which are owned
/// for good, which are selected, and putting a car's or driver's meshes on the PlayerCar. Garage
/// wraps the ownership and selection calls and tells its listeners.
/// </summary>
public static class PlayerCarHelper
{
	public static PlayerCarId GetSelectedCar()
	{
		return PersistentData.garage.selectedCar;
	}

	public static PlayerCarDriverId GetSelectedDriver()
	{
		return PersistentData.garage.selectedDriver;
	}

	public static void SetSelectedCar(PlayerCarId id)
	{
		PersistentData.garage.selectedCar = id;
	}

	public static void SetSelectedDriver(PlayerCarDriverId id)
	{
		PersistentData.garage.selectedDriver = id;
	}

	public static bool IsCarOwned(PlayerCarId id)
	{
		return PersistentData.garage.ownedCars.Contains(id);
	}

	public static bool IsDriverOwned(PlayerCarDriverId id)
	{
		return PersistentData.garage.ownedDrivers.Contains(id);
	}

	public static void SetCarOwned(PlayerCarId id)
	{
		if (!IsCarOwned(id)) {
			PersistentData.garage.ownedCars.Add(id);
		}
	}

	public static void SetDriverOwned(PlayerCarDriverId id)
	{
		if (!IsDriverOwned(id)) {
			PersistentData.garage.ownedDrivers.Add(id);
		}
	}

	public static int GetNumCarsOwned()
	{
		return PersistentData.garage.ownedCars.Count;
	}

	public static int GetNumDriversOwned()
	{
		return PersistentData.garage.ownedDrivers.Count;
	}

	/// <summary>
	/// Puts this car's body and wheels on the PlayerCar in place of the ones it has: each old mesh
	/// goes back to the pool and the new one takes its anchor (the body anchor when it has none).
	/// </summary>
	public static void SwapCar(PlayerCarId id)
	{
		CarGfx carGfx = PlayerCar.instance.carGfx;
		if (!Swap(carGfx, PlayerMeshType.CarBody, id, null)) {
			PlayerMeshPool.instance.FindMeshAndAttach(PlayerMeshType.CarBody, id, null, carGfx.carBodyMeshAnchor);
		}
		Swap(carGfx, PlayerMeshType.CarWheel, id, null);
	}

	/// <summary>
	/// Puts this driver's helmet and body on the PlayerCar in place of the ones it has.
	/// </summary>
	public static void SwapDriver(PlayerCarDriverId id)
	{
		CarGfx carGfx = PlayerCar.instance.carGfx;
		Swap(carGfx, PlayerMeshType.DriverHelmet, null, id);
		Swap(carGfx, PlayerMeshType.DriverBody, null, id);
	}

	/// <summary>
	/// False when the PlayerCar had no mesh of this type to replace.
	/// </summary>
	static bool Swap(Component root, PlayerMeshType type, PlayerCarId? carId, PlayerCarDriverId? driverId)
	{
		bool swapped = false;
		foreach (PlayerMesh mesh in root.GetComponentsInChildren<PlayerMesh>()) {
			if (mesh.playerMeshType == type) {
				Transform anchor = mesh.transform.parent;
				PlayerMeshPool.instance.DetachMeshAndReturn(mesh);
				PlayerMeshPool.instance.FindMeshAndAttach(type, carId, driverId, anchor);
				swapped = true;
			}
		}
		return swapped;
	}
}
