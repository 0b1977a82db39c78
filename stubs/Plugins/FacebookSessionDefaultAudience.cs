// Stand-in for the Prime31 Facebook Android plugin's default audience of published content (FacebookSessionDefaultAudience).
public enum FacebookSessionDefaultAudience
{
	FRIENDS
}
