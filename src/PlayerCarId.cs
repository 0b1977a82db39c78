/// <summary>
/// Every car the player can drive. Saved as a number (selected, owned and current variations),
/// so new ids go at the end. Unknown is none; ComingSoon is the spinner shown for an unreleased
/// garage entry.
/// </summary>
public enum PlayerCarId
{
	Unknown = 0,
	ComingSoon,
	Hilux,
	Shuttle,
	ArcticHilux,
	AygoRed,
	AygoBlueStripes,
	Camaro,
	Checker,
	ClassicSupercar,
	DodgeRam,
	Escalator,
	Fiat500,
	GeeblyPanda,
	Grannymobile,
	Hammerhead,
	Herald,
	Hongqi,
	Impreza,
	Kombi,
	Lancia,
	Limo,
	Oliver,
	PeopleCarrier,
	Polizia,
	RatRodTruck,
	StigEscalator,
	StigMarina,
	StigMustang,
	StigRolls,
	StigViper,
	StigVulcano,
	StigZebra,
	Titanic,
	XmasWrap
}
