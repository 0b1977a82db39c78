using UnityEngine;

/// <summary>
/// Sparks under the car while it ducks.
/// </summary>
public class CarDuckSparks : MyMonoBehaviour
{
	public ParticleSystem ps { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		ps = particleSystem;
	}
}
