using System;

/// <summary>
/// The game's clock for calendar logic (daily counters, challenge countdowns, save stamps). Day
/// arithmetic is done by the callers on the DateTime it returns (DayOfYear, AddDays(1).Date...).
/// </summary>
public static class MyDateTime
{
	/// <summary>
	/// The device's local date and time.
	/// </summary>
	public static DateTime Now {
		get { return DateTime.Now; }
	}
}
