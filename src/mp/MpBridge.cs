/*
 * Declares, as an abstract MonoBehaviour, the operations a payment bridge must offer. Setup calls
 * for logging, resource path, broadcast and price fetching do nothing by default. Status queries,
 * price data, operator support, payment and message-id retrieval must be implemented, and
 * MpJVMBridge and MpMockBridge both do so. Query results are delivered through callbacks.
 */
using UnityEngine;

namespace mp
{
	internal abstract class MpBridge : MonoBehaviour
	{
		
		public virtual void EnablePaymentBroadcast(string permission)
		{
		}
		
		public virtual void SetLoggingEnabled(bool loggingEnabled)
		{
		}
		
		public virtual void SetResourcePath(string path)
		{
		}

		public virtual void FetchPaymentData(string serviceId, string inAppSecret)
		{
		}

		public abstract MessageStatus GetNonConsumablePaymentStatus(string serviceId, string appSecret, string productName);

		public abstract MessageStatus GetLocalNonConsumablePaymentStatus(string serviceId, string productName);
		
		public abstract void QueryPaymentResponse(long messageId, System.Action<PaymentResponse> callback);
		
		public abstract void QueryPurchaseHistory(string serviceId, string appSecret, System.Action<System.Collections.Generic.List<PaymentResponse>> callback);
		
		public abstract string[] GetFetchedPriceData(string serviceId, string appSecret);
		
		public abstract bool IsSupportedOperator(string serviceId, string appSecret);
		
		public abstract void MakePayment(PaymentRequest request);

		public abstract long PullBroadcastMessageId();

	}
}
