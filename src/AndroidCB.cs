/*
 * Connects the shared CommonCB flow to the Android Chartboost plugin. Plugin start-up is deferred
 * to a coroutine. Each show call stores the caller's action through a CBSystem BEGIN helper,
 * subscribes a handler to the plugin's finish event, and that handler later reports through the
 * matching END helper.
 */
using System;
using System.Collections;
using UnityEngine;

public class AndroidCB : CommonCB
{
	private string aid = string.Empty;
	private string asig = string.Empty;

	public override void Init(string appId, string appSignature)
	{
		INIT (appId, appSignature);

		// Kept in fields because DelayedInit runs later and reads these, not the parameters.
		aid = appId;
		asig = appSignature;

		StartCoroutine (DelayedInit ());
	}
	
	IEnumerator DelayedInit()
	{
		// delay only on unhappy low spec	
		if (AndroidUtils.getLowSpecKindle()) {
			// Only devices that getLowSpecKindle reports wait ten seconds; elsewhere the plugin
			// init runs at once, inside the StartCoroutine call.
			yield return new WaitForSeconds(10.0f);
		}

		Debug.Log ("Chartboost Init");
		ChartboostAndroid.init(aid, asig, true);

	}

	public override bool ShowInterstitial (string location, Action<CB.FinishType> onCompletionAction)
	{
		Debug.Log("Chartboost Show Interstitial " +  IsInterstitialCached(location));

		// Without a cached ad nothing is registered and false is returned, so the caller's action
		// is never called.
		if (IsInterstitialCached(location)) {
			SHOW_INTERSTITIAL_BEGIN (location, onCompletionAction);

			// Declared first so the handler can capture it; it is assigned after onFinished
			// exists, so it can unsubscribe that handler.
			Action done = null;

			Action<string, string> onFinished = ( loc, s ) => {

				// A "dismiss" leaves the handler subscribed and reports nothing; only "close" or
				// "click" end the show.
				if(s == "dismiss") { 

				}else if(s == "close") {

					// Unsubscribing before reporting means the handler is gone before the caller's
					// action runs.
					done();
					SHOW_INTERSTITIAL_END(CB.FinishType.Close);
					
				}else if(s == "click") { 

					done();
					SHOW_INTERSTITIAL_END(CB.FinishType.Click);
					
				}
				
			};
			
			done = () => {
				ChartboostAndroidManager.didFinishInterstitialEvent -= onFinished;
				
			};
			
			ChartboostAndroidManager.didFinishInterstitialEvent += onFinished;
						
			ChartboostAndroid.showInterstitial (location);

			return true;
		}

		return false;
	}

	public override void ShowMoreApps (Action<CB.FinishType> onCompletionAction)
	{
		SHOW_MORE_APPS_BEGIN (onCompletionAction);
		
		Action done = null;
		
		// As for interstitials, "close" and "click" end the show and unhook the handler; "dismiss"
		// reports nothing.
		Action<string, string> onFinished = ( loc, s ) => {

			if(s == "dismiss") { 

			}else if(s == "close") {

				done();
				SHOW_MORE_APPS_END(CB.FinishType.Close);

			}else if(s == "click") { 

				done();
				SHOW_MORE_APPS_END(CB.FinishType.Click);
				
			}
		};
		
		done = () => {
			ChartboostAndroidManager.didFinishMoreAppsEvent -= onFinished;
		};
		
		ChartboostAndroidManager.didFinishMoreAppsEvent += onFinished;
		
		// "None" is passed as the location, as CommonCB.CacheMoreApps does.
		ChartboostAndroid.showMoreApps ("None");
	}
}
