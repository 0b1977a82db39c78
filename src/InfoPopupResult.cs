/// <summary>
/// How the InfoPopup was closed.
/// </summary>
public enum InfoPopupResult
{
	Closed,
}
