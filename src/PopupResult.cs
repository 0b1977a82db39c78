/// <summary>
/// The button that closed a Popup; ForceClose reports Cancel.
/// </summary>
public enum PopupResult
{
	Ok,
	Cancel,
	GooglePlaySignIn,
	GooglePlayLeaderboards,
	GooglePlayAchievements,
}
