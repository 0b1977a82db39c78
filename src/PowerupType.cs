/// <summary>
/// The powerups of a run. The names are the powerups text's types and the Powerups shop items'
/// ids (parsed by name). Unknown is none.
/// </summary>
public enum PowerupType
{
	Unknown = 0,
	Hoover,
	MultiplierTimes2,
	RocketRobin,
	MegaNut
}
