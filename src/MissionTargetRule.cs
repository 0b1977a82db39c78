/// <summary>
/// How a mission's value is judged: at least thresholdValue, within rangeMinValue..rangeMaxValue,
/// or exactly exactValue. None is an ownership or action mission, completed by its event alone.
/// </summary>
public enum MissionTargetRule
{
	None,
	Threshold,
	Range,
	Exact,
}
