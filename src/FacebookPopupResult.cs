/// <summary>
/// How the FacebookPopup was closed: Reward when the player took the login reward offer.
/// </summary>
public enum FacebookPopupResult
{
	Reward,
	Closed,
}
