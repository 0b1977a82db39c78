/// <summary>
/// For Single missions that need several runs: None counts hits from any runs, Consecutive starts
/// the count over after a run without a hit.
/// </summary>
public enum MissionSingleGameRepeatRule
{
	None,
	Consecutive,
}
