using UnityEngine;

/// <summary>
/// Marks the road's rigidbody, so PlayerCar can tell landing on the ground from landing on a prop.
/// </summary>
public class Ground : MonoBehaviour
{
}
