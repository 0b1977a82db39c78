/*
 * Once the Chartboost manager exists and is not a dummy, starts up to three independent loops.
 * These keep interstitials, the more-apps page, and rewarded videos cached for the locations set
 * in the inspector. Draw shows the caching state of each in the control panel.
 */
using Common.Support;
using System.Collections;
using UnityEngine;

public class ChartboostAssistant : MonoBehaviour, IControlPanelDrawer
{
	[SerializeField]
	private bool moreApps;
	
	[SerializeField]
	private string[] interstitialLocations;
	
	[SerializeField]
	private string[] videoLocations;

	void IControlPanelDrawer.Draw(Rect r)
	{
		if (this.interstitialLocations.Length > 0)
		{
			GUILayout.Label("Caching interstitial: " + CBManager.system.isCachingInterstitial, CP.LO(1f, 0.04f));
			for (int i = 0; i < this.interstitialLocations.Length; i++)
			{
				string location = this.interstitialLocations[i];
				GUILayout.Label("Interstitial \"" + location + "\" cached: " + CBManager.system.IsInterstitialCached(location), CP.LO(1f, 0.04f));
			}
		}
		if (this.moreApps)
		{
			GUILayout.Label("More Apps caching: " + CBManager.system.isCachingMoreApps, CP.LO(1f, 0.04f));
			GUILayout.Label("More Apps cached: " + CBManager.system.IsMoreAppsCached(), CP.LO(1f, 0.04f));
		}
		if (this.videoLocations.Length > 0)
		{
			GUILayout.Label("Caching video: " + CBManager.system.isCachingRewardedVideo, CP.LO(1f, 0.04f));
			for (int j = 0; j < this.videoLocations.Length; j++)
			{
				string location = this.videoLocations[j];
				GUILayout.Label("Video \"" + location + "\" cached: " + CBManager.system.IsRewardedVideoCached(location), CP.LO(1f, 0.04f));
			}
		}
	}
	
	private void Start()
	{
		base.StartCoroutine(this.StartCR());
	}
	
	private IEnumerator StartCR()
	{
		while (!CBManager.system)
		{
			yield return null;
		}
		// With a dummy manager no loops start, so nothing is ever cached.
		if (CBManager.system.isDummy)
		{
			yield break;
		}
		if (this.moreApps)
		{
			base.StartCoroutine(this.MoreAppsCR());
		}
		if (this.interstitialLocations.Length > 0)
		{
			base.StartCoroutine(this.InterstitialCR());
		}
		if (this.videoLocations.Length > 0)
		{
			base.StartCoroutine(this.VideoCR());
		}
		yield return null;
		yield break;
	}
	
	/// <summary>
	/// Steps through the locations in turn. An uncached location is requested, and the loop waits
	/// until caching stops. It then pauses 1 second after a success or 60 seconds after a failure,
	/// as set by the callback. A location that is already cached only costs the 1-second pause.
	/// </summary>
	private IEnumerator InterstitialCR()
	{
		WaitForSeconds successWait = new WaitForSeconds(1f);
		WaitForSeconds failWait = new WaitForSeconds(60f);
		WaitForSeconds wait = null;
		for (;;)
		{
			int i = 0;
			while (i < this.interstitialLocations.Length)
			{
				// Reset for each location so that an earlier failure's 60-second wait does not
				// carry over.
				wait = successWait;
				string interstitialLocation = this.interstitialLocations[i];
				if (!CBManager.system.IsInterstitialCached(interstitialLocation))
				{
					CBManager.system.CacheInterstitial(interstitialLocation, delegate(bool success, string location)
					{
						wait = ((!success) ? failWait : successWait);
					});
					while (CBManager.system.isCachingInterstitial)
					{
						yield return null;
					}
				}
				yield return wait;
				i++;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Asks for the page, waits until caching stops, then sleeps 60 seconds, repeating until the
	/// page is cached. After that the coroutine ends and does not re-cache.
	/// </summary>
	private IEnumerator MoreAppsCR()
	{
		WaitForSeconds wait = new WaitForSeconds(60f);
		while (!CBManager.system.IsMoreAppsCached())
		{
			CBManager.system.CacheMoreApps(delegate(bool success)
			{
			});
			while (CBManager.system.isCachingMoreApps)
			{
				yield return null;
			}
			yield return wait;
		}
	}
	
	/// <summary>
	/// Same cycle as InterstitialCR, but for rewarded videos: 1 second after a success or a cached
	/// video, 60 seconds after a failure.
	/// </summary>
	private IEnumerator VideoCR()
	{
		WaitForSeconds successWait = new WaitForSeconds(1f);
		WaitForSeconds failWait = new WaitForSeconds(60f);
		WaitForSeconds wait = null;
		for (;;)
		{
			int i = 0;
			while (i < this.videoLocations.Length)
			{
				wait = successWait;
				string videoLocation = this.videoLocations[i];
				if (!CBManager.system.IsRewardedVideoCached(videoLocation))
				{
					CBManager.system.CacheRewardedVideo(videoLocation, delegate(bool success, string location)
					{
						wait = ((!success) ? failWait : successWait);
					});
					while (CBManager.system.isCachingRewardedVideo)
					{
						yield return null;
					}
				}
				yield return wait;
				i++;
			}
			yield return null;
		}
	}
}
