// Stand-in for the Prime31 Amazon IAP plugin's product (AmazonItem), as the store lists it.
public class AmazonItem
{
	public string sku;
	public string price;
	public string description;
	public string title;
	// "CONSUMABLE", "ENTITLED" or "SUBSCRIPTION"; a purchase's receipt carries it.
	public string type;
}
