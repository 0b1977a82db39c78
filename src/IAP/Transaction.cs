namespace IAP
{
	/// <summary>
	/// A purchase the store has completed or restored.
	/// </summary>
	public class Transaction
	{
		public string productId;
		public string transactionId;
		public string receipt;
		public int quantity;

		public override string ToString()
		{
			return string.Format( "[IAP.Transaction \"{0}\" \"{1}\" {2}]", productId, transactionId, quantity );
		}
	}
}
