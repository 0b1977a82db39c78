/// <summary>
/// A make of car; each kind has one or more variations (PlayerCarId) in the garage text. Saved
/// as a number (Garage's current variations), so new kinds go at the end.
/// </summary>
public enum CarKind
{
	ComingSoon,
	Hilux,
	Aygo,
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
