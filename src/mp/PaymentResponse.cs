/*
 * Holds one payment record as MpJVMBridge.NotifyResponseReady reads it from the Java bridge, with
 * a ToString that prints every field.
 */
using UnityEngine;

namespace mp
{
	public class PaymentResponse
	{
		public MessageStatus billingStatus;
		public string creditAmount;
		/// <summary>
		/// Parses on every read, so it throws when creditAmount is null or not a whole number, such
		/// as "12.5".
		/// </summary>
		public int creditAmountAsInt { get { return int.Parse (creditAmount); } }
		public string creditName;
		public System.DateTime date;
		public long messageId;
		public string paymentCode;
		public string priceAmount;
		public string priceCurrency;
		public string productName;
		public string serviceId;
		public string userId;
		
		public override string ToString ()
		{
			return string.Format(
				"PaymentResponse[billingStatus:{0} creditAmount:{1} creditName:{2} date:{3} messageId:{4} " +
				               "paymentCode:{5} priceAmount:{6} priceCurrency:{7} productName:{8} serviceId:{9} userId:{10}]",
			                     billingStatus, creditAmount, creditName, date, messageId, paymentCode,
			                     priceAmount, priceCurrency, productName, serviceId, userId
			                     );
		}
	}
}
