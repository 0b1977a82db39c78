/// <summary>
/// A kind of driver (helmet); each kind has one or more variations (PlayerCarDriverId) in the
/// garage text. Saved as a number (Garage's current variations), so new kinds go at the end.
/// </summary>
public enum DriverKind
{
	ComingSoon,
	F1,
	AmericanFootball,
	BeerHat,
	BoB,
	Bobby,
	Carnival,
	Cheetah,
	Colander,
	Cowboy,
	CowHead,
	DeepSeaDiver,
	DrQ,
	Firefighter,
	Flag,
	Football,
	Highwayman,
	Interceptor,
	Knight,
	Liberty,
	Lion,
	MotoX,
	Panda,
	Pumpkin,
	RetroRacer,
	Roman,
	Rudolph,
	Scooter,
	Snowman,
	Turkey,
	Witch
}
