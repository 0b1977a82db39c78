using System;
using UnityEngine;

/// <summary>
/// The game's layer over the Fuse SDK's interstitial ads: requests (loads) an ad for a zone and
/// reports through onRequestAd whether one is ready, shows it, and reports its closing through
/// onCloseAd. Needs the FuseSDK component in the scene, which starts the SDK's session.
/// </summary>
public class FuseboxxSystem : MonoBehaviour
{
	/// <summary>
	/// Success and the zone.
	/// </summary>
	public static Action<bool, string> onRequestAd;
	public static Action onCloseAd;

	private static FuseboxxSystem _instance;

	public static FuseboxxSystem instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// The zone RequestAd() asks for.
	/// </summary>
	public string zone;

	/// <summary>
	/// The zone of the last request, which ShowAd shows; _requesting is true until its answer comes.
	/// </summary>
	private string _requestedZone;
	private bool _requesting;

	void Awake()
	{
		_instance = this;
		FuseSDK.AdAvailabilityResponse += OnAdAvailabilityResponse;
		FuseSDK.AdWillClose += OnAdWillClose;
	}

	void OnDestroy()
	{
		FuseSDK.AdAvailabilityResponse -= OnAdAvailabilityResponse;
		FuseSDK.AdWillClose -= OnAdWillClose;
	}

	public void RequestAd()
	{
		RequestAd(zone);
	}

	/// <summary>
	/// An ad already loaded for the zone is reported on the next frame all the same, as the SDK's
	/// answer would be.
	/// </summary>
	public void RequestAd(string zone)
	{
		_requestedZone = zone;
		_requesting = true;
		FuseSDK.PreloadAdForZoneID(zone);
	}

	/// <summary>
	/// Shows the ad of the last request; with none loaded nothing shows and onCloseAd is not raised.
	/// </summary>
	public void ShowAd()
	{
		if (_requestedZone != null && FuseSDK.IsAdAvailableForZoneID(_requestedZone))
		{
			FuseSDK.ShowAdForZoneID(_requestedZone, null);
		}
	}

	void OnAdAvailabilityResponse(bool available, int error)
	{
		// Only the answer to a RequestAd is reported.
		if (!_requesting)
		{
			return;
		}
		_requesting = false;
		if (onRequestAd != null)
		{
			onRequestAd(available, _requestedZone);
		}
	}

	void OnAdWillClose()
	{
		if (onCloseAd != null)
		{
			onCloseAd();
		}
	}
}
