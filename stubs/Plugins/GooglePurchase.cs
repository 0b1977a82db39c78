// Stand-in for the Prime31 Google IAB plugin's purchase (GooglePurchase), as the store reports it.
public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string purchaseToken;
}
