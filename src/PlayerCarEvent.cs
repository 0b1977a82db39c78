/// <summary>
/// Raised through PlayerCar.onEvent.
/// </summary>
public enum PlayerCarEvent
{
	Jump,
	Duck,
	Slam,
	HitBounce,
	HitDeath
}
