using UnityEngine;

/// <summary>
/// The labels laid over a Bank row: what the item gives (a nut or spanner pack's quantity, raised
/// by a spanner sale, or a special item's title) and the store's price.
/// </summary>
public class BankButtonOverlay : MyMonoBehaviour
{
	public ConfigData_Shop_Category shopDataCategory;
	public ConfigData_Shop_Item shopDataItem;

	public SpriteMeshGlyphExt itemLabel;
	public SpriteMeshGlyphExt costLabel;

	void Start()
	{
		Refresh();
	}

	void Refresh()
	{
		if (shopDataItem == null) {
			return;
		}

		if (shopDataCategory.id == ShopCategoryId.Nuts || shopDataCategory.id == ShopCategoryId.Spanners) {
			int quantity = shopDataItem.quantity;
			if (shopDataCategory.id == ShopCategoryId.Spanners) {
				Sale.instance.AdjustQuantity(CurrencyType.Spanners, ref quantity);
			}
			UIHelper.SetText(itemLabel, Toolbox.NumberHelper.Format(quantity));
		}
		else {
			UIHelper.SetText(itemLabel, Text.Get(shopDataItem.title));
		}

		// When the store has no products or does not know this one, the price reads as not
		// available.
		IAP.Product product = ShopIAP.instance.productsAvailable ? ShopIAP.instance.FindProduct(shopDataItem.product) : null;
		UIHelper.SetText(costLabel, product == null ? Text.Get("na") : product.formattedPrice);
	}

	void UITab_Message_Show()
	{
		Refresh();
	}

	void UITab_Message_Refresh()
	{
		Refresh();
	}
}
