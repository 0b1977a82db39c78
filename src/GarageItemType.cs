/// <summary>
/// What a garage entry sells; the garage text's item type attribute.
/// </summary>
public enum GarageItemType
{
	Car,
	Driver
}
