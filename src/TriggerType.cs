/// <summary>
/// What touching a Trigger does to the player car.
/// </summary>
public enum TriggerType
{
	Death,
	Bounce,
	Duck,
	StigDeath
}
