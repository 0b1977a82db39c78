using UnityEngine;

/// <summary>
/// Sparks of the car hitting something.
/// </summary>
public class CarCrashSparks : MyMonoBehaviour
{
	public ParticleSystem ps { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		ps = particleSystem;
	}
}
