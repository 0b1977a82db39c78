/*
 * Connects the shared VGLSystem API to the Vungle Android plugin. Init marks the system
 * initialised, subscribes handlers to the plugin's start, video-view and end events, then
 * initialises the native plugin and applies the orientation and sound settings. ShowAd checks
 * availability before playing. The handlers turn native callbacks into the base class's static
 * notifications, converting the view event into a whole percentage. OnDestroy unsubscribes the
 * handlers and OnApplicationPause forwards the pause state to the plugin.
 */
using UnityEngine;

/// <summary>
/// Android-specific implementation of the VGLSystem
/// </summary>
public class AndroidVGL : VGLSystem
{
    #region VGLSystem

    public override bool IsAdAvailable()
    {
        return VungleAndroid.isVideoAvailable();
    }

    public override bool ShowAd(VGL.AdType adType)
    {
        // When no ad is available, ShowAd returns false without calling SHOW_AD or the plugin.
        if (!IsAdAvailable())
        {
            return false;
        }
        SHOW_AD(adType);

        switch (adType)
        {
            case VGL.AdType.Normal:
                VungleAndroid.playAd(false, string.Empty);
                break;
            case VGL.AdType.Incentivised:
                VungleAndroid.playAd(false, string.Empty);
                break;
            // Only this type passes true as the first playAd argument; Normal and Incentivised
            // pass identical arguments.
            case VGL.AdType.IncentivisedWithCloseButton:
                VungleAndroid.playAd(true, string.Empty);
                break;
        }
        return true;
    }

    #endregion

    #region VGLSystem ABSTRACT

    protected override void Init(VGLManager.Settings settings, string userId, VGL.Gender gender, int? age)
    {
        // INIT runs first so that isInitialised and the user id are set before any native call is
        // made.
        INIT(settings, userId, gender, age);

        // Custom event handlers
        VungleAndroidManager.onAdStartEvent += OnOpened;
        VungleAndroidManager.onVideoViewEvent += OnPlayed;
        VungleAndroidManager.onAdEndEvent += OnClosed;

        // Native initialisation
        VungleAndroid.init(settings.appId);

        // Optionals
        VungleAdOrientation androidOrientation = settings.androidAdOrientation;
        VungleAndroid.setAdOrientation(androidOrientation);
        VungleAndroid.setSoundEnabled(settings.soundEnabled);
    }

    void OnDestroy()
    {
        // Removes the handlers from the plugin's static events so they are not invoked on a
        // destroyed component.
        VungleAndroidManager.onAdStartEvent -= OnOpened;
        VungleAndroidManager.onVideoViewEvent -= OnPlayed;
        VungleAndroidManager.onAdEndEvent -= OnClosed;
    }

    #endregion

    #region Event handlers

    void OnOpened()
    {
        AD_OPENED();
    }

    void OnPlayed(double watched, double length)
    {
        int percentage = 0;
        float lengthf = (float)length;
        float watchedf = (float)watched;
        // When either value is zero or negative, no division happens and 0% is reported; the clamp
        // caps views longer than the ad at 100. Example: 10 of 30 seconds gives 33.33, which is
        // rounded up to 34.
        if (lengthf > 0 && watchedf > 0)
        {
            percentage = Mathf.CeilToInt(100 * Mathf.Clamp01(watchedf / lengthf));
        }
        Debug.Log("Vungle OnPlayed percentage = " + percentage);
        AD_PLAYED(percentage);
    }

    void OnClosed()
    {
        AD_CLOSED();
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            VungleAndroid.onPause();
        }
        else
        {
            VungleAndroid.onResume();
        }
    }

    #endregion

}
