/*
 * Caches interstitials and more-apps through the Android Chartboost plugin for the back ends built
 * on it. Each cache call stores the caller's action with a BEGIN helper, subscribes a success
 * handler and a failure handler that report through the END helper, then asks the plugin to cache.
 * Interstitial cache checks answer false for the first calls after start. Show calls here do
 * nothing, and AndroidCB overrides them.
 */
using System;
using UnityEngine;

public abstract class CommonCB : CBSystem
{
	protected CommonCB() { }

	// wait n updates before test interstitial cache
	private static int firsttime = 10;
	
	public override void Init (string appId, string appSignature)
	{
	}

	public override void CacheInterstitial (string location, Action<bool, string> onCompletionAction)
	{
		CACHE_INTERSTITIAL_BEGIN (location, onCompletionAction);

		Action done = null;
		
		Action<string> onCached = null;
		// Both handlers remove both subscriptions, so whichever event fires first ends the request
		// and the other is not heard.
		onCached = (loc) => {
			done();
			CACHE_INTERSTITIAL_END(true, loc);
		};
		
		Action<string> onFailed = null;
		onFailed = (loc) => {
			done();
			CACHE_INTERSTITIAL_END(false, loc);
		};

		done = () => {
			ChartboostAndroidManager.didCacheInterstitialEvent -= onCached;
			ChartboostAndroidManager.didFailToCacheInterstitialEvent -= onFailed;
		};

		ChartboostAndroidManager.didCacheInterstitialEvent += onCached;
		ChartboostAndroidManager.didFailToCacheInterstitialEvent += onFailed;

		ChartboostAndroid.cacheInterstitial (location);
	}

	// wait a few frames at game start.. 
	public override bool IsInterstitialCached(string location)
	{
		// The counter is static, so its ten false answers are shared by every instance and
		// location: the tenth call logs "wait 0" and returns false, the eleventh asks the plugin.
		if (firsttime > 0) {
			firsttime--;
			Debug.Log("Chartboost wait " + firsttime);
			return false;
		}

		return ChartboostAndroid.hasCachedInterstitial (location);

	}

	public override bool ShowInterstitial (string location, Action<CB.FinishType> onCompletionAction)
	{
		return false;
	}
	
	public override void CacheMoreApps (Action<bool> onCompletionAction)
	{
		CACHE_MORE_APPS_BEGIN (onCompletionAction);
		
		Action done = null;
		
		Action<string> onCached = null;
		onCached = (a) => {
			done();
			CACHE_MORE_APPS_END(true);
		};
		
		Action<string> onFailed = null;
		onFailed = (a) => {
			done();
			CACHE_MORE_APPS_END(false);
		};
		
		done = () => {
			ChartboostAndroidManager.didCacheMoreAppsEvent -= onCached;
			ChartboostAndroidManager.didFailToCacheMoreAppsEvent -= onFailed;

		};
		
		ChartboostAndroidManager.didCacheMoreAppsEvent += onCached;
		ChartboostAndroidManager.didFailToCacheMoreAppsEvent += onFailed;
		
		ChartboostAndroid.cacheMoreApps ("None");
	}
	
	public override void ShowMoreApps (Action<CB.FinishType> onCompletionAction)
	{
	}
}
