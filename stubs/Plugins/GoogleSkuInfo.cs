// Stand-in for the Prime31 Google IAB plugin's product (GoogleSkuInfo), as the store lists it.
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	// The formatted price, e.g. "£0.79".
	public string price;
	public string priceCurrencyCode;
}
