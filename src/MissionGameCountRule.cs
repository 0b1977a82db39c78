/// <summary>
/// Any adds up a running total over any number of runs; Single judges each run on its own, and
/// numSingleGamesRequired runs must hit the target.
/// </summary>
public enum MissionGameCountRule
{
	Any,
	Single,
}
