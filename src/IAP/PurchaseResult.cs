namespace IAP
{
	/// <summary>
	/// How a purchase ended. Only Succeeded grants anything.
	/// </summary>
	public enum PurchaseResult
	{
		Succeeded,
		Cancelled,
		Failed
	}
}
