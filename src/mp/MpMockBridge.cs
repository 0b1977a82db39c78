/*
 * Stands in for the payment bridge with fixed answers and no native calls. Every product reads as
 * Billed and the operator as supported. Price data and purchase history come back empty, and no
 * broadcast message id is pending.
 */
using UnityEngine;

namespace mp
{
	internal class MpMockBridge : MpBridge
	{
		
		private static MpMockBridge _instance;
		
		
		public static MpMockBridge instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new MpMockBridge();
				}
				return _instance;
			}
		}
		
		public override MessageStatus GetNonConsumablePaymentStatus(string serviceId, string appSecret, string productName)
		{
			return MessageStatus.Billed;
		}
		
		public override MessageStatus GetLocalNonConsumablePaymentStatus(string serviceId, string productName)
		{
			return MessageStatus.Billed;
		}
		
		public override void QueryPaymentResponse(long messageId, System.Action<PaymentResponse> callback)
		{
			// Calls back at once, within this call, with null in place of a response.
			callback(null);
		}

		public override void QueryPurchaseHistory(string serviceId, string appSecret, System.Action<System.Collections.Generic.List<PaymentResponse>> callback)
		{
			callback(new System.Collections.Generic.List<PaymentResponse>());
		}
		
		public override string[] GetFetchedPriceData(string serviceId, string appSecret)
		{
			return new string[]{};
		}

		public override bool IsSupportedOperator(string serviceId, string appSecret)
		{
			return true;
		}
		
		/// <summary>
		/// Does nothing, so no response or broadcast id ever follows a payment.
		/// </summary>
		public override void MakePayment(PaymentRequest request)
		{
		}

		public override long PullBroadcastMessageId()
		{
			return -1;
		}

	}
}
