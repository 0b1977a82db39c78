// Stand-in for the Fuse SDK's scene component (FuseSDK): the logging switch, and ads by zone: every zone preloaded has an ad, shown and closed, answered through its static events on the next frame; no network.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FuseSDK : MonoBehaviour
{
	public bool logging;

	/// <summary>
	/// Plain static delegate fields (the SDK has static events). The availability answer carries the
	/// SDK's error code (0 for none).
	/// </summary>
	public static Action<bool, int> AdAvailabilityResponse;
	public static Action AdWillClose;

	/// <summary>For tests only: true makes the next preloads find no ad.</summary>
	public static bool noAds;

	// Record of calls, for tests.
	public static string lastShownZone;

	private static readonly List<string> _loadedZones = new List<string>();

	public static void PreloadAdForZoneID( string zoneId )
	{
		bool available = !noAds;
		Debug.Log( "FuseSDK.PreloadAdForZoneID " + zoneId );
		PluginAnswers.Later( () =>
		{
			if( available && !_loadedZones.Contains( zoneId ) )
				_loadedZones.Add( zoneId );
			if( AdAvailabilityResponse != null )
				AdAvailabilityResponse( available, 0 );
		} );
	}

	public static bool IsAdAvailableForZoneID( string zoneId )
	{
		return _loadedZones.Contains( zoneId );
	}

	/// <summary>
	/// Showing uses up the zone's ad; it closes on the next frame. A zone with no ad shows nothing.
	/// </summary>
	public static void ShowAdForZoneID( string zoneId, Dictionary<string, string> options )
	{
		bool available = _loadedZones.Remove( zoneId );
		Debug.Log( "FuseSDK.ShowAdForZoneID " + zoneId + ( options == null ? "" : " " + string.Join( ", ", options ) ) + ( available ? "" : " (no ad)" ) );
		if( !available )
			return;
		lastShownZone = zoneId;
		PluginAnswers.Later( () =>
		{
			if( AdWillClose != null )
				AdWillClose();
		} );
	}
}
