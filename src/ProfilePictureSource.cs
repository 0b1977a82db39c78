/// <summary>
/// Where ProfilePictureCache fetches a player's picture from: the Facebook graph or the social
/// gaming system (Google Play Games).
/// </summary>
public enum ProfilePictureSource
{
	Facebook,
	SocialGaming
}
