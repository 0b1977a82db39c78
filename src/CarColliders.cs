using UnityEngine;

/// <summary>
/// The car's two colliders: the upper one is switched off while ducking, so the car passes under
/// duck obstacles.
/// </summary>
public class CarColliders : MyMonoBehaviour
{
	public Collider upperCollider;
	public Collider lowerCollider;

	/// <summary>
	/// Brings the upper collider back after a duck. Whether the colliders are enabled is PlayerCar's
	/// to say.
	/// </summary>
	public void DoReset()
	{
		upperCollider.gameObject.SetActive(true);
	}
}
