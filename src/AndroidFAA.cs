using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Android back end built on the Prime31 FlurryAndroid/FlurryAndroidManager plugin. The plugin's ad
/// events carry the ad space, so each handler ignores other spaces and unhooks itself when its
/// fetch or show ends.
/// </summary>
public class AndroidFAA : FAASystem
{
	public override void Init()
	{
		INIT();
		FlurryAndroid.onStartSession(settings.apiKey, true, false);
	}

	public override void SetUserInfo(string userId, int? age, string gender)
	{
		FlurryAndroid.setUserID(userId);
		if (age.HasValue)
		{
			FlurryAndroid.setAge(age.Value);
		}
		if (gender != null)
		{
			FlurryAndroid.setGender(gender);
		}
	}

	public override void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
	{
		LOG_EVENT(eventName, parameters);
		FlurryAndroid.logEvent(eventName, parameters, timed);
	}

	public override bool FetchAd(string space, FAA.AdType adType, Action<bool, string> onCompletionAction)
	{
		if (isFetchingAd)
		{
			return false;
		}

		FETCH_AD_BEGIN(space, onCompletionAction);

		Action<string> onReceived = null;
		Action<string> onFailed = null;
		Action done = () =>
		{
			FlurryAndroidManager.spaceDidReceiveAdEvent -= onReceived;
			FlurryAndroidManager.spaceDidFailToReceiveAdEvent -= onFailed;
		};
		onReceived = (s) =>
		{
			if (s == space)
			{
				done();
				FETCH_AD_END(true, space);
			}
		};
		onFailed = (s) =>
		{
			if (s == space)
			{
				done();
				FETCH_AD_END(false, space);
			}
		};
		FlurryAndroidManager.spaceDidReceiveAdEvent += onReceived;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent += onFailed;

		// Fullscreen is the only kind of ad the game fetches.
		FlurryAndroid.fetchAdsForSpace(space, FlurryAdPlacement.FullScreen);
		return true;
	}

	/// <summary>
	/// The video counts as fully played once the plugin reports it completed; the show ends when
	/// the ad closes (or fails to render).
	/// </summary>
	public override bool ShowVideoAd(string space, Action<bool, int, string> onCompletionAction)
	{
		if (isShowingAd || !FlurryAndroid.isAdAvailable(space, FlurryAdPlacement.FullScreen, 0))
		{
			return false;
		}

		SHOW_VIDEO_AD_BEGIN(space, onCompletionAction);

		int percentage = 0;
		Action<string> onVideoCompleted = null;
		Action<string> onClosed = null;
		Action<string> onRenderFailed = null;
		Action done = () =>
		{
			FlurryAndroidManager.onVideoCompletedEvent -= onVideoCompleted;
			FlurryAndroidManager.onAdClosedEvent -= onClosed;
			FlurryAndroidManager.onRenderFailedEvent -= onRenderFailed;
		};
		onVideoCompleted = (s) =>
		{
			if (s == space)
			{
				percentage = 100;
			}
		};
		onClosed = (s) =>
		{
			if (s == space)
			{
				done();
				SHOW_VIDEO_AD_END(true, percentage, space);
			}
		};
		onRenderFailed = (s) =>
		{
			if (s == space)
			{
				done();
				SHOW_VIDEO_AD_END(false, 0, space);
			}
		};
		FlurryAndroidManager.onVideoCompletedEvent += onVideoCompleted;
		FlurryAndroidManager.onAdClosedEvent += onClosed;
		FlurryAndroidManager.onRenderFailedEvent += onRenderFailed;

		FlurryAndroid.displayAd(space, FlurryAdPlacement.FullScreen, 0);
		return true;
	}
}
