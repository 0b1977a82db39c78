/*
 * Adapts the Vungle ad SDK to the VGLSystem base. Init registers the SDK callbacks and starts the
 * SDK with the app id for the running platform. ShowAd plays an ad and marks it incentivised for
 * any type other than Normal. The SDK's start and finish events become opened, played-percentage
 * and closed notifications, and app pause and resume are forwarded to the SDK.
 */
using UnityEngine;
using System.Collections.Generic;
using VGL;
using System;

public class CommonVGL : VGLSystem
{
	public override bool IsAdAvailable()
	{
		return Vungle.isAdvertAvailable ();
	}

	public override bool ShowAd(AdType adType)
	{
		if (!IsAdAvailable ())
			return false;

		SHOW_AD (adType);

		bool incentive = adType != AdType.Normal;

		Dictionary <string, object> options = new Dictionary<string, object> ();

		if (incentive)
			options.Add ("incentivized", "YES");

		Vungle.playAdWithOptions (options);

		return true;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			Vungle.onPause ();
		} else {
			Vungle.onResume ();
		}
	}

	protected override void Init (VGLManager.Settings settings, string userId, Gender gender, int? age)
	{
		INIT (settings, userId, gender, age);

		Vungle.onAdStartedEvent += OnOpened;
		Vungle.onAdFinishedEvent += OnFinished;

		// Only the running platform's slot receives the id; the other slot gets an empty string.
		string appIdAndroid = Application.platform == RuntimePlatform.Android ? settings.appId : string.Empty;
		string appIdiOS = Application.platform == RuntimePlatform.IPhonePlayer ? settings.appId : string.Empty;

		Vungle.init (appIdAndroid, appIdiOS, string.Empty);

		// Other

		Vungle.setSoundEnabled (settings.soundEnabled);
	}

	// Ad Delegate

	void OnOpened()
	{
		AD_OPENED ();
	}

	void OnFinished(AdFinishedEventArgs args)
	{
		// Played is reported before closed.
		OnPlayed (args.TimeWatched, args.TotalDuration);
		OnClosed ();
	}

	void OnPlayed(double watched, double length)
	{
		int percentage = 0;

		float lengthFloat = (float)length;
		float watchedFloat = (float)watched;

		if (lengthFloat > 0.0f && watchedFloat > 0.0f) {
			// For example, 7.5 s watched of 30 s gives 25; watching past the length caps at 100,
			// and zero or negative times leave 0.
			percentage = Mathf.CeilToInt (100.0f * Mathf.Clamp01 (watchedFloat / lengthFloat));
		}

		AD_PLAYED (percentage);
	}

	void OnClosed()
	{
		AD_CLOSED ();
	}
}
