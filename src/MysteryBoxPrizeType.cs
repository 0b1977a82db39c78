/// <summary>
/// What a mystery box prize gives; the mysteryBox text's prize type attribute.
/// </summary>
public enum MysteryBoxPrizeType
{
	Nut,
	Spanner,
	Shield,
	Plus5
}
