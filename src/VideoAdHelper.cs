/*
 * Spreads rewarded video requests between Vungle and Chartboost in round-robin order.
 * CanShowVideoAd may advance the preference until a provider has an ad ready. ShowVideoAd tries
 * only the current preference and advances afterwards whatever the result. The caller's callback
 * receives true when the ad counts as watched.
 */
using UnityEngine;
using System;
using Common.Support;
using Supersonic;

/// <summary>
/// Select the correct video for each provider.
/// </summary>
public class VideoAdHelper : MonoBehaviour
{
    public enum VideoId
    {
        // Names should match provider placements
        SaveMe,
    }

    public static VideoAdHelper instance { get; private set; }

    [Watch]
    private PROVIDER preferredProvider;

    private enum PROVIDER
    {
        VUNGLE,
        CHARTBOOST,
        /// <summary>
        /// NUM_PROVIDERS is the provider count, used as the loop bound and modulus, never as a
        /// provider.
        /// </summary>
        NUM_PROVIDERS
    };

    void Awake ()
    {
        instance = this;
    }

	void Start () 
    {
	}

    public bool CanShowVideoAd(VideoId id)
    {
        // Makes at most one pass. For example, if Chartboost is preferred and has nothing cached,
        // Vungle becomes preferred; if Vungle has an ad, the method returns true and Vungle stays
        // preferred.
        for (int i = 0; i < (int)PROVIDER.NUM_PROVIDERS; ++i)
        {
            bool canShow = CanShowVideoAdFromProvider(id, preferredProvider);
            if (canShow) return true;

            NextPreferredProvider();
        }

        return false;
    }

    public bool ShowVideoAd(VideoId id, Action<bool> action)
    {
        bool canShow = ShowVideoAdFromProvider(id, preferredProvider, action);

        NextPreferredProvider();

        return canShow;
    }


	private string UnityAdsZone(VideoId id)
	{
		return "defaultZone";
	}

	private string ChartboostVideoLocation(VideoId id)
	{
		if (id == VideoId.SaveMe) return "SaveMe";
		return null;
	}
    
    private void NextPreferredProvider()
    {
        int i = (int)preferredProvider;
        int n = (int)PROVIDER.NUM_PROVIDERS;
        // Wraps around: VUNGLE (0) becomes 1, CHARTBOOST; CHARTBOOST gives (1+1)%2 = 0, VUNGLE.
        i = (i + 1) % n;
        preferredProvider = (PROVIDER)i;
    }

    private bool CanShowVideoAdFromProvider(VideoId id, PROVIDER provider)
    {
        if (provider == PROVIDER.VUNGLE && VGLManager.system.IsAdAvailable())
        {
            return true;
        }

        if (provider == PROVIDER.CHARTBOOST && CBManager.system.IsRewardedVideoCached(ChartboostVideoLocation(id)))
        {
            return true;
        }

        return false;
    }

    private bool ShowVideoAdFromProvider(VideoId id, PROVIDER provider, Action<bool> action)
    {
        if (!CanShowVideoAdFromProvider(id, provider)) return false;

        if (provider == PROVIDER.VUNGLE && ShowVungleVideoAd(id, action))
        {
            return true;
        }

        if (provider == PROVIDER.CHARTBOOST && ShowChartboostVideoAd(id, action))
        {
            return true;
        }

        return false;
    }

    private bool ShowUnityAdsVideoAd(VideoId id, Action<bool> action)
    {
        return false;
    }

    private bool ShowVungleVideoAd(VideoId id, Action<bool> action)
    {
        // onDone is declared before the handler so the handler can call it and unsubscribe itself
        // after the first onAdPlayed event.
        Action onDone = null;
        Action<int> onAdPlayed = (percentage) =>  {
            // Only a full play, a percentage of exactly 100, counts as success.
            action.Invoke(percentage == 100);
            onDone.Invoke();
        };

        onDone = () => {
            VGLSystem.onAdPlayed -= onAdPlayed;
        };

        VGLSystem.onAdPlayed += onAdPlayed;

        bool show = VGLManager.system.ShowAd(VGL.AdType.Normal);
        // If the ad does not start, the handler is removed at once so it cannot fire for a later
        // ad.
        if (!show) onDone();
        return show;
    }

    private bool ShowChartboostVideoAd(VideoId id, Action<bool> action)
    {      
        return CBManager.system.ShowRewardedVideo(
            ChartboostVideoLocation(id),
            (reward) =>
            {
                // Any positive reward counts as watched.
                action.Invoke(reward > 0);
            });
    }
}
