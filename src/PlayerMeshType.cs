/// <summary>
/// The part of a car or driver a PlayerMesh is.
/// </summary>
public enum PlayerMeshType
{
	CarBody,
	CarWheel,
	DriverHelmet,
	DriverBody
}
