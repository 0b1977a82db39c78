/// <summary>
/// Names every sound and music clip. AudioClips indexes its lookup table with these values, so
/// they run from 0 without gaps, and AudioClips needs one mapping for each of them.
/// </summary>
public enum AudioClipId
{
	// Music
	MenuMusic,
	GameMusic,

	// Menus
	MenuSelect,
	MenuBack,
	PurchaseSuccess,
	PurchaseFail,
	OpenFridge,
	CollectionReward,

	// Run
	Resume321,
	ResumeGo,
	BeatFriendScore,
	GearChange,
	TrafficSmallHorn,
	TrafficSmallRushPast,
	TrafficBigHorn,
	TrafficBigRushPast,
	TrafficBigStop,
	TrainOnCrossroads,
	FallingCarHitGround,
}
