using UnityEngine;

/// <summary>
/// Curves that shape the car's moves.
/// </summary>
public class CarCurves : MyMonoBehaviour
{
	/// <summary>
	/// Chassis height factor over a duck's time: 1 is fully up; the duck lasts until the last key.
	/// </summary>
	public AnimationCurve duck;
}
