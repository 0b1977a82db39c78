/*
 * Implements the payment bridge on Android by calling static methods of Java classes through
 * AndroidJavaClass, passing the current Unity activity where the Java side needs it. Synchronous
 * calls return converted values directly. Payment-response queries run as coroutines on one
 * MpInstance GameObject that GetInstance finds or creates. A query starts the Java lookup, then
 * polls the shared lastPaymentResponse field each frame until NotifyResponseReady fills it from
 * Java static fields. Purchase history queries each id in a fetched list in turn, and broadcast
 * ids are consumed one at a time from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace mp
{
	internal class MpJVMBridge : MpBridge
	{
		
		private const string SINGLETON_GAME_OBJECT_NAME = "MpInstance";

		/// <summary>
		/// PlayerPrefs key that holds pending broadcast message ids as a comma-separated string,
		/// which PullBroadcastMessageId reads and shortens.
		/// </summary>
		public const string WALLET_PLAYER_PREFS_KEY = "mp.unity.prefs";

		/// <summary>
		/// Passed unchanged to the Java getPurchaseHistoryIds call as its timeout argument.
		/// </summary>
		private const int QUERY_PURCHASE_HISTORY_TIMEOUT = 15;

		private static MpJVMBridge _instance;


		public static MpJVMBridge instance
		{
			get
			{
				return GetInstance();
			}
		}
		
		
		public override void EnablePaymentBroadcast(string permission)
		{
			AndroidJavaClass mpUtils = new AndroidJavaClass("mp.MpUtils");
			mpUtils.CallStatic("enablePaymentBroadcast", GetCurrentActivity(), permission);
		}

		public override void FetchPaymentData(string serviceId, string inAppSecret)
		{
			AndroidJavaClass mpUtils = new AndroidJavaClass("mp.MpUtils");
			mpUtils.CallStatic("fetchPaymentData", GetCurrentActivity(), serviceId, inAppSecret);
		}

		public override MessageStatus GetNonConsumablePaymentStatus(string serviceId, string appSecret, string productName)
		{
			AndroidJavaClass wallet = new AndroidJavaClass("mp.MpUtils");
			// The Java int result is cast straight to MessageStatus, so the Java codes must match
			// the enum's values.
			return (MessageStatus)wallet.CallStatic<int>("getNonConsumablePaymentStatus", GetCurrentActivity(), serviceId, appSecret, productName);
		}
		
		public override MessageStatus GetLocalNonConsumablePaymentStatus(string serviceId, string productName)
		{
			AndroidJavaClass wallet = new AndroidJavaClass("mp.MpUtils");
			return (MessageStatus)wallet.CallStatic<int>("getLocalNonConsumablePaymentStatus", GetCurrentActivity(), serviceId, productName);
		}

		public override void QueryPaymentResponse(long messageId, System.Action<PaymentResponse> callback)
		{
			// The coroutine runs on this component, and the callback fires in a later frame, not
			// during this call.
			StartCoroutine(QueryPaymentResponseCoroutine(messageId, callback));
		}

		public override void QueryPurchaseHistory(string serviceId, string appSecret, System.Action<List<PaymentResponse>> callback)
		{
			StartCoroutine(QueryPurchaseHistoryCoroutine(serviceId, appSecret, QUERY_PURCHASE_HISTORY_TIMEOUT, callback));
		}

		public override string[] GetFetchedPriceData(string serviceId, string appSecret)
		{
			AndroidJavaClass wallet = new AndroidJavaClass("mp.unity3d.MpBridge");
			string priceInfos = wallet.CallStatic<string>("getFetchedPriceDataJoined", serviceId, appSecret);
			// The Java side returns all entries joined by semicolons. Null or empty gives an empty
			// array, and "a;b" gives two entries.
			return string.IsNullOrEmpty(priceInfos) ? new string[]{} : priceInfos.Split(';');
		}

		public override bool IsSupportedOperator(string serviceId, string appSecret)
		{
			AndroidJavaClass mpUtils = new AndroidJavaClass("mp.MpUtils");
			return mpUtils.CallStatic<bool>("isSupportedOperator", GetCurrentActivity(), serviceId, appSecret);
		}

		#region Unity public methods

		public override void SetLoggingEnabled(bool loggingEnabled)
		{
			AndroidJavaClass bridge = new AndroidJavaClass("mp.unity3d.MpBridge");
			bridge.CallStatic("setLoggingEnabled", loggingEnabled ? "1" : "0");
		}

		public override void SetResourcePath(string path)
		{
			AndroidJavaClass mpUtils = new AndroidJavaClass("mp.MpUtils");
			mpUtils.CallStatic("setResourcePath", GetCurrentActivity(), path);
		}

		public override void MakePayment(PaymentRequest request)
		{
			const bool needMenu = true;

			GetInstance();  // Make sure the object is instantiated.

			// Builds one character per field, n for null and a space otherwise. With only
			// displayString missing, the string is two spaces, n, then six spaces, which lets the
			// Java side tell a substituted default from a real value.
			string isNull = new string(
				new char[]{
					request.consumable == null ?            'n' : ' ',
					request.creditsMultiplier == null ?     'n' : ' ',
					request.displayString == null ?         'n' : ' ',
					request.iconAndroidResourceId == null ? 'n' : ' ',
					request.priceAmount == null ?           'n' : ' ',
					request.priceCurrency == null ?         'n' : ' ',
					request.productName == null ?           'n' : ' ',
					request.serviceId == null ?             'n' : ' ',
					request.appSecret == null ?             'n' : ' '
				}
			);  // Marks which optional values were missing, in the order of the parameters below.

			AndroidJavaClass bridge = new AndroidJavaClass("mp.unity3d.MpBridge");
			// consumable is sent as true only when it is set and true; null and false both send
			// false. Missing values become 1.0, 0 or empty strings, and isNull is passed last.
			bridge.CallStatic("MakePayment",
			                  request.consumable.GetValueOrDefault() == needMenu && request.consumable != null,
			                  request.creditsMultiplier ?? 1.0,
			                  request.displayString      ?? string.Empty,
			                  request.iconAndroidResourceId ?? 0,
			                  request.priceAmount        ?? string.Empty,
			                  request.priceCurrency      ?? string.Empty,
			                  request.productName        ?? string.Empty,
			                  request.serviceId          ?? string.Empty,
			                  request.appSecret          ?? string.Empty,
			                  isNull
			                  );
		}

		public override long PullBroadcastMessageId()
		{
			// A missing key yields an empty string, which splits into one empty entry and so gives
			// no id.
			string messageIdString = PlayerPrefs.GetString(WALLET_PLAYER_PREFS_KEY);
			string[] messageIdStrings = messageIdString.Split(',');
			long messageId;

			for(int i = 0; i < messageIdStrings.Length; i++)
			{
				if(long.TryParse(messageIdStrings[i], out messageId) && messageId > 0)  // This filters out empty strings and arbitrary characters.
				{
					// Drops the returned id and every entry before it and keeps the rest. From
					// "x,42,57" this returns 42 and stores "57"; when the id was the last entry,
					// the key is set to empty.
					PlayerPrefs.SetString(WALLET_PLAYER_PREFS_KEY, i < messageIdStrings.Length-1 ? string.Join(",", messageIdStrings, i+1, messageIdStrings.Length-(i+1)) : string.Empty);
					return messageId;
				}
			}
			// -1 means no positive id was found, and the stored string is left unchanged.
			return -1;
		}

		#endregion

		#region Unity public methods - internal helpers

		private System.Collections.IEnumerator QueryPaymentResponseCoroutine(long messageId, System.Action<PaymentResponse> callback)
		{
			GetInstance();  // Make sure the object is instantiated.

			// Cleared before the Java call so that a response left from an earlier query is not
			// taken as this one's.
			lastPaymentResponse = null;

			AndroidJavaClass bridge = new AndroidJavaClass("mp.unity3d.MpBridge");
			bridge.CallStatic("QueryPaymentResponse", messageId);

			// Without a callback, the Java query is still sent but nothing waits for the answer.
			if(callback == null)
			{
				yield break;
			}

			// Polls once per frame until NotifyResponseReady sets the field.
			while(lastPaymentResponse == null)
			{
				yield return 1;
			}

			callback(lastPaymentResponse);

			lastPaymentResponse = null;
		}

		private System.Collections.IEnumerator QueryPurchaseHistoryCoroutine(string serviceId, string appSecret, int timeout, System.Action<List<PaymentResponse>> callback)
		{
			GetInstance();  // Make sure the object is instantiated.

			AndroidJavaClass bridge = new AndroidJavaClass("mp.unity3d.MpBridge");
			string idStrings = bridge.CallStatic<string>("getPurchaseHistoryIds", serviceId, appSecret, timeout);
			// Only an exactly empty string leads straight to an empty list. Otherwise each
			// comma-separated part must parse as a long.
			if(idStrings == string.Empty)
			{
				callback(new List<PaymentResponse>());
				yield break;
			}

			string[] splitIdStrings = idStrings.Split(',');
			List<PaymentResponse> responses = new List<PaymentResponse>(splitIdStrings.Length);

			foreach(string idString in splitIdStrings)
			{
				long id = long.Parse(idString);
				// Each nested query finishes before the next starts, so the shared field holds one
				// answer at a time. For "3,7", the responses are added for 3 and then for 7.
				yield return StartCoroutine(QueryPaymentResponseCoroutine(id, response => { responses.Add(response); }));
			}
			callback(responses);
		}

		/// <summary>
		/// Written by NotifyResponseReady, then read and cleared by the query coroutines; null
		/// means no response has arrived yet.
		/// </summary>
		public PaymentResponse lastPaymentResponse;

		/// <summary>
		/// The string argument is ignored. The response is read from static fields of the Java
		/// bridge class, and responseDateTicks is used as .NET DateTime ticks.
		/// </summary>
		public void NotifyResponseReady(string dontCareArg)
		{
			AndroidJavaClass bridge = new AndroidJavaClass("mp.unity3d.MpBridge");
			PaymentResponse response = new PaymentResponse();
			response.billingStatus  =               (MessageStatus)bridge.GetStatic<int >("responseBillingStatus");
			response.creditAmount   =                              bridge.GetStatic<string>("responseCreditAmount");
			response.creditName     =                              bridge.GetStatic<string>("responseCreditName");
			response.date           = new System.DateTime(         bridge.GetStatic<long  >("responseDateTicks"));
			response.messageId      =                              bridge.GetStatic<long  >("responseMessageId");
			response.paymentCode    =                              bridge.GetStatic<string>("responsePaymentCode");
			response.priceAmount    =                              bridge.GetStatic<string>("responsePriceAmount");
			response.priceCurrency  =                              bridge.GetStatic<string>("responsePriceCurrency");
			response.productName    =                              bridge.GetStatic<string>("responseProductName");
			response.serviceId      =                              bridge.GetStatic<string>("responseServiceId");
			response.userId         =                              bridge.GetStatic<string>("responseUserId");
			lastPaymentResponse = response;
		}

		private static MpJVMBridge GetInstance()
		{
			// A cached or existing scene component is reused before a new GameObject is created,
			// so normally one MpJVMBridge serves all calls.
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(MpJVMBridge)) as MpJVMBridge;
				if(_instance == null)
				{
					GameObject go = new GameObject(SINGLETON_GAME_OBJECT_NAME);
					_instance = go.AddComponent<MpJVMBridge>();
				}
			}
			return _instance;
		}

		private static AndroidJavaObject GetCurrentActivity()
		{
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			return player.GetStatic<AndroidJavaObject>("currentActivity");
		}

		#endregion

	}
}
