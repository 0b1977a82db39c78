// Stand-in for the Prime31 Amazon IAP plugin's event hub (AmazonIAPManager): AmazonIAP raises the item data and purchase events on the frame after the call.
using System;
using System.Collections.Generic;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may raise one itself. Nothing the game calls asks for purchase updates or SDK
/// availability, so the stand-in never raises those three; a test that wants them raises them.
/// </summary>
public static class AmazonIAPManager
{
	public static Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static Action itemDataRequestFailedEvent;
	public static Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static Action purchaseUpdatesRequestFailedEvent;
	public static Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<bool> onSdkAvailableEvent;
}
