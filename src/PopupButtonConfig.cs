/// <summary>
/// Which buttons Popup.Show lays out.
/// </summary>
public enum PopupButtonConfig
{
	OneButton,
	TwoButtons,
	TwoButtonsPlusPayByMobile,
	GooglePlaySignIn,
	GooglePlayLeaderboardsAndAchievements,
}
