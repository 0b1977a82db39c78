/*
 * Carries the fields of a payment request, using nullable types so an unset value can be told
 * apart from a real one. MpJVMBridge.MakePayment fills defaults for unset fields and flags which
 * ones were missing. ToString lists only the fields that are set.
 */
using UnityEngine;

namespace mp
{
	public class PaymentRequest
	{
		public bool? consumable;
		public double? creditsMultiplier;
		public string displayString;
		public int? iconAndroidResourceId;
		public string priceAmount;
		public string priceCurrency;
		public string productName;
		public string serviceId;
		public string appSecret;

		override public string ToString()
		{
			const bool needMenu = true;
			// consumable prints only when it is true. The value of appSecret is never printed,
			// only a marker that one is set. productName prints before the price fields, unlike
			// the declaration order.
			return string.Format("PaymentRequest[{0}{1}{2}{3}{4}{5}{6}{7}{8}]",
			                     consumable == needMenu ?     " consumable"                           : string.Empty,
			                     creditsMultiplier != null ? " creditsMultiplier:"         + creditsMultiplier         : string.Empty,
			                     displayString != null ?     " displayString:"             + displayString     : string.Empty,
			                     iconAndroidResourceId != null ? " iconAndroidResourceId:" + iconAndroidResourceId : string.Empty,
			                     productName != null ?       " productName:"               + productName       : string.Empty,
			                     priceAmount != null ?       " priceAmount:"               + priceAmount       : string.Empty,
			                     priceCurrency != null ?     " priceCurrency:"             + priceCurrency     : string.Empty,
			                     serviceId != null ?         " serviceId:"                 + serviceId         : string.Empty,
			                     appSecret != null ?         " secret_is_used"                                 : string.Empty
			                     );
		}
	}
}
