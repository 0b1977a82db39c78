/// <summary>
/// The free stuff offers; the freeStuff text's item id attribute.
/// </summary>
public enum FreeStuffId
{
	Video,
	RaceTheStigFacebook,
	RaceTheStigTwitter,
	ValteRixFacebook,
	ValteRixTwitter
}
