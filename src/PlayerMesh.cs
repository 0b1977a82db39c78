using UnityEngine;

/// <summary>
/// One mesh of a car or driver, handed out by PlayerMeshPool. carId is read for car parts and
/// driverId for driver parts.
/// </summary>
public class PlayerMesh : MyMonoBehaviour
{
	public PlayerMeshType playerMeshType;
	public PlayerCarId carId;
	public PlayerCarDriverId driverId;
	/// <summary>
	/// The standard-definition material, used instead of the mesh's own on SD devices.
	/// </summary>
	public Material stdDefMaterial;
}
