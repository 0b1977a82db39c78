/// <summary>
/// One-shot happenings of a run that CurrentGame raises through onEvent: the stored best score
/// beaten, the +5 multiplier used, and the daily or weekly challenge completed.
/// </summary>
public enum CurrentGameEvent
{
	Highscore,
	Plus5,
	DailyChallenge,
	WeeklyChallenge,
}
