/// <summary>
/// Shuttle's state, in the order the flight goes through them.
/// </summary>
public enum ShuttleState
{
	NotActive,
	Activated,
	Ascending,
	Cruising,
	ReadyToDescend,
	Descending,
	Crash,
	Crashing,
	Deactivated
}
