using UnityEngine;

/// <summary>
/// A row of the Boosts tab, laid out in one column by BoostsTab from the top down.
/// </summary>
public class BoostsTabElement : MyMonoBehaviour
{
	public ConfigData_Shop_Category shopDataCategory;
	public ConfigData_Shop_Item shopDataItem;

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// The height the row takes in the column.
	/// </summary>
	public virtual float GetHeight()
	{
		return 0;
	}
}
