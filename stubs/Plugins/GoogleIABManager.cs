// Stand-in for the Prime31 Google IAB plugin's event hub (GoogleIABManager): GoogleIAB raises the billing, inventory and purchase events on the frame after the call.
using System;
using System.Collections.Generic;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may raise one itself. The stand-in never fails billing or an inventory query; a test
/// that wants those raises them.
/// </summary>
public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
}
