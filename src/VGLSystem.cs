using UnityEngine;
using System;

/// <summary>
/// Abstract base class for VGL systems, containing code common to all. Meant to provide a simple, platform-independant VGL API.
/// </summary>
public abstract class VGLSystem : MonoBehaviour
{

    #region Settings

    /// <summary>
    /// Set by VGLManager before Init; the parameterless Init overload passes this value through.
    /// </summary>
    public VGLManager.Settings settings { get; set; }

    #endregion

    #region Public static data

    /// <summary>
    /// Add your own delegates to this to receive a notification when an advert was opened.
    /// </summary>
    public static System.Action onAdOpened;

    /// <summary>
    /// Add your own delegates to this to receive a notification describing how much of an advert was played.
    /// </summary>
    public static System.Action<int> onAdPlayed;

    /// <summary>
    /// Add your own delegates to this to receive a notification when an advert was closed.
    /// </summary>
    public static System.Action onAdClosed;

    #endregion

    #region Public instance data / methods

    /// <summary>
    /// Whether the VGL platform-specific system has already been initialised.
    /// </summary>
    public bool isInitialised { get; private set; } // Allow read externally, write internally only

    /// <summary>
    /// Initialise this VGL system, meant to automatically invoke Init(VGLManager.Setting...)
    /// </summary>
    /// <param name="userId">A unique identifier for a player within the game.</param>
    /// <param name="gender">An optional gender for the player.</param>
    /// <param name="age">An optional age for the player.</param>
    public void Init(string userId, VGL.Gender gender = VGL.Gender.Unknown, int? age = null)
    {
        // Uses whatever settings were assigned earlier; if none were, the subclass receives null.
        Init(settings, userId, gender, age);
    }

    /// <summary>
    /// Whether an advert is available for display to the user right now.
    /// </summary>
    /// <returns>True if an advert is available to display, false otherwise.</returns>
    public virtual bool IsAdAvailable()
    {
        // Base and dummy systems never have an ad available.
        return false;
    }

    /// <summary>
    /// Ask for an advert of a specific type to be shown to the user now, if it's available. Make sure you inspect the ad availability first!
    /// </summary>
    /// <param name="adType">The type of advert to display</param>
    /// <returns>True if VGL can try to show an advert, false otherwise.</returns>
    public virtual bool ShowAd(VGL.AdType adType)
    {
        return false;
    }

    #endregion


    #region Protected data / methods

    /// <summary>
    /// Only set by INIT, so it is null until a subclass has initialised.
    /// </summary>
    protected string _userId;

    #endregion

    #region VGLSystem ABSTRACT

    /// <summary>
    /// Concrete free/commercial VGL implementations should derive from VGLSystem and override this method,
    /// so that native initialisation code is executed. The base implementation only sets some instance members of VGLSystem,
    /// so base.Init(...) should be called by all concrete implementations.
    /// </summary>
    /// <param name="settings">The configuration for this game.</param>
    /// <param name="userId">A unique identifier for a player within the game.</param>
    /// <param name="gender">An optional gender for the player.</param>
    /// <param name="age">An optional age for the player.</param>
    protected virtual void Init(VGLManager.Settings settings, string userId, VGL.Gender gender, int? age)
    {
    }

    #endregion

    #region Protected utilities for Subclasses

    /// <summary>
    /// Reusable behaviour subclasses have to implement at the top of Init(VGLManager.Setting...) !
    /// </summary>
    protected void INIT(VGLManager.Settings settings, string userId, VGL.Gender gender, int? age)
    {
        // This flag is what the control panel checks before showing ad controls.
        isInitialised = true;
        _userId = userId;
    }

    /// <summary>
    /// Reusable behaviour subclasses have to implement in ShowAd(VGL.AdType ...) !
    /// </summary>
    protected void SHOW_AD(VGL.AdType adType)
    {
    }

    /// <summary>
    /// Reusable behaviour subclasses have to implement when an advert has opened.
    /// </summary>
    protected void AD_OPENED()
    {
        // Events are static, so subscribers hear from whichever system instance raises them.
        if (onAdOpened != null)
        {
            onAdOpened();
        }
    }

    /// <summary>
    /// Reusable behaviour subclasses have to implement when an advert has played to a certain point of completion.
    /// </summary>
    protected void AD_PLAYED(int percentage)
    {
        if (onAdPlayed != null)
        {
            onAdPlayed(percentage);
        }
    }

    /// <summary>
    /// Reusable behaviour subclasses have to implement when an advert has closed.
    /// </summary>
    protected void AD_CLOSED()
    {
        if (onAdClosed != null)
        {
            onAdClosed();
        }
    }

    #endregion
}
