/// <summary>
/// How a house ad was closed.
/// </summary>
public enum HouseAdsResult
{
	Closed,
}
