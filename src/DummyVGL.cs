using UnityEngine;

/// <summary>
/// A VGL object that can deal with requests, but ignores everything.
/// </summary>
public class DummyVGL : VGLSystem
{
    #region VGLSystem

    /// <summary>
    /// Reports no ad, so callers never reach ShowAd expecting playback.
    /// </summary>
    public override bool IsAdAvailable()
    {
        return false;
    }

    public override bool ShowAd(VGL.AdType adType)
    {
        return false;
    }

    #endregion

    #region VGLSystem ABSTRACT

    /// <summary>
    /// Deliberately leaves isInitialised false because INIT is never called.
    /// </summary>
    protected override void Init(VGLManager.Settings settings, string userId, VGL.Gender gender, int? age)
    {
    }

    #endregion
}
