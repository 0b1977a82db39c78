/// <summary>
/// What a daily challenge day gives; the dailyChallenge text's day prize attribute.
/// </summary>
public enum DailyChallengePrize
{
	Nuts,
	MysteryBox
}
