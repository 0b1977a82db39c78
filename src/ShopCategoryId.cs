/// <summary>
/// The shop's categories; the shop text's category id and item categoryId attributes.
/// </summary>
public enum ShopCategoryId
{
	BankSpecial,
	Nuts,
	Spanners,
	BoostsSpecial,
	SingleUse,
	Powerups,
	GarageIAP
}
