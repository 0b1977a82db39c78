namespace IAP
{
	/// <summary>
	/// A product as the store lists it. price is the store's price text (a number on Google Play);
	/// formattedPrice is what the shop shows.
	/// </summary>
	public class Product
	{
		public string id;
		public string title;
		public string description;
		public string price;
		public string formattedPrice;
		public string currencySymbol;
		public string currencyCode;

		public override string ToString()
		{
			return string.Format( "[IAP.Product \"{0}\" \"{1}\"]", id, formattedPrice );
		}
	}
}
