/// <summary>
/// The boosts the player holds a count of. The names are the SingleUse and BoostsSpecial shop
/// items' ids (parsed by name).
/// </summary>
public enum BoostType
{
	IndestructableCar,
	MultiplierPlus5,
	MysteryBox,
	NutDoubler
}
