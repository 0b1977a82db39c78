// The app store's side of the world: the products it sells, as its console would list them.
using System.IO;
using System.Linq;
using System.Xml.Linq;

public static class Store
{
	/// <summary>
	/// Lists every store product of the shop (data/shop.xml) in the Google Play stand-in, priced by
	/// its tier (tier 1 = £0.99, 2 = £1.99...). What the player owns (GoogleIAB.purchases) and whether
	/// purchases are paid (GoogleIAB.purchasesSucceed) are left as they are.
	/// </summary>
	public static void ListShopProducts()
	{
		GoogleIAB.skus = XDocument.Load(Path.Combine(Scene.dataFolder, "shop.xml")).Root.Elements("item")
			.Where(e => (string)e.Attribute("iap") == "true")
			.Select(e => new GoogleSkuInfo
			{
				productId = (string)e.Attribute("product"),
				title = (string)e.Attribute("id"),
				price = string.Format("£{0}.99", (int)e.Attribute("iapTier") - 1),
				priceCurrencyCode = "GBP"
			}).ToList();
	}
}
