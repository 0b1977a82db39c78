using System.Collections.Generic;

using UnityEngine;

namespace mp
{
	public class MpUtils
	{
		
		#region Unity public methods
		
		/// <summary>
		/// Always the JVM bridge; the mock is not chosen here.
		/// </summary>
		private static MpBridge bridge
		{
			get
			{
				return MpJVMBridge.instance;
			}
		}
		
		public static void EnablePaymentBroadcast(string permission)
		{
			bridge.EnablePaymentBroadcast(permission);
		}

		public static void FetchPaymentData(string serviceId, string inAppSecret)
		{
			bridge.FetchPaymentData(serviceId, inAppSecret);
		}

		/// <summary>
		/// Returns the status for the specified product from the provider of the specified service.
		/// </summary>
		/// <param name="serviceId">Service identifier.</param>
		/// <param name="productName">Product name/identifier.</param>
		public static MessageStatus GetNonConsumablePaymentStatus(string serviceId, string appSecret, string productName)
		{
			return bridge.GetNonConsumablePaymentStatus(serviceId, appSecret, productName);
		}

		/// <summary>
		/// Returns the locally stored status for the specified product.
		/// </summary>
		/// <param name="serviceId">Service identifier.</param>
		/// <param name="productName">Product name/identifier.</param>
		public static MessageStatus GetLocalNonConsumablePaymentStatus(string serviceId, string appSecret, string productName)
		{
			// appSecret is accepted for signature symmetry but not passed on for the local lookup.
			return bridge.GetLocalNonConsumablePaymentStatus(serviceId, productName);
		}

		/// <summary>
		/// Asynchronously gets additional information about the product that was purchased.
		/// </summary>
		/// <param name="messageId">Message identifier.</param>
		/// <param name="callback">Callback.</param>
		public static void QueryPaymentResponse(long messageId, System.Action<PaymentResponse> callback)
		{
			bridge.QueryPaymentResponse(messageId, callback);
		}

		/// <summary>
		/// Asynchronously gets as many purchase history records as they can within a reasonable amount of time (should be roughly ~15s).
		/// </summary>
		/// <param name="serviceId">Service identifier.</param>
		/// <param name="callback">Callback.</param>
		public static void QueryPurchaseHistory(string serviceId, string appSecret, System.Action<List<PaymentResponse>> callback)
		{
			bridge.QueryPurchaseHistory(serviceId, appSecret, callback);
		}
		
		/// <summary>
		/// Gets the fetched price data.
		/// </summary>
		public static string[] GetFetchedPriceData(string serviceId, string appSecret)
		{
			return bridge.GetFetchedPriceData(serviceId, appSecret);
		}

		/// <summary>
		/// Determines whether the current operator is a supported operator for the given service.
		/// </summary>
		/// <returns><c>true</c> if the current operator is supported for the specified serviceId; otherwise, <c>false</c>.</returns>
		/// <param name="serviceId">Service identifier.</param>
		public static bool IsSupportedOperator(string serviceId, string appSecret)
		{
			return bridge.IsSupportedOperator(serviceId, appSecret);
		}

		/// <summary>
		/// Sets whether or not to log events or messages to the log.
		/// </summary>
		/// <param name="loggingEnabled">Whether logging is enabled.</param>
		public static void SetLoggingEnabled(bool loggingEnabled)
		{
			bridge.SetLoggingEnabled(loggingEnabled);
		}


		/// <summary>
		/// This makes a credits purchase request.
		/// </summary>
		/// <param name="request">Request.</param>
		public static void MakePayment(PaymentRequest request)
		{
			bridge.MakePayment(request);
		}

		/// <summary>
		/// Returns the next queued broadcast id and removes it, or -1 when none is queued.
		/// </summary>
		public static long PullBroadcastMessageId()
		{
			return bridge.PullBroadcastMessageId();
		}
		
		#endregion
		
	}
}
