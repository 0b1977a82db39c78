/// <summary>
/// The state of the Free tab's video offer: the day's first video (daily, paying spanners), then
/// sponsored ones (paying nuts) until the day's quota is reached; each available or not as the
/// video network has one ready.
/// </summary>
public enum FreeStuffVideoStatus
{
	Unknown,
	DailyAvailable,
	DailyNotAvailable,
	SponsoredAvailable,
	SponsoredNotAvailable,
	QuotaReached
}
