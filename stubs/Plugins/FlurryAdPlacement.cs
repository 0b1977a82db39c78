// Stand-in for the Prime31 Flurry Analytics Android plugin's ad size (FlurryAdPlacement).
public enum FlurryAdPlacement
{
	BannerTop,
	BannerBottom,
	FullScreen
}
