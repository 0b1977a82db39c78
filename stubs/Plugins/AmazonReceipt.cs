// Stand-in for the Prime31 Amazon IAP plugin's purchase receipt (AmazonReceipt).
public class AmazonReceipt
{
	public string type;
	public string sku;
	public string token;
}
