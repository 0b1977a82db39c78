using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VGLManager : MonoBehaviour
{
    #region Public static data

    /// <summary>
    /// Singleton instance accessor.
    /// </summary>
    public static VGLManager instance { get { return _instance; } }

    /// <summary>
    /// Currently active VGL System implementation.
    /// </summary>
    public static VGLSystem system { get { return _system; } }

    #endregion

    #region Public instance data accessible from the editor.

    /// <summary>
    /// One Settings block exists per platform, but Start only ever reads the Android one.
    /// </summary>
    [System.Serializable]
    public class Settings
    {
        /// <summary>
        /// Whether VGL should be disabled in this game altogether.
        /// </summary>
        public bool disabled;

        /// <summary>
        /// Your application ID.
        /// </summary>
        public string appId;

        /// <summary>
        /// Whether or not to enable debug-level logging of all VGL activities for this game.
        /// </summary>
        public bool debugLogging = true;

        /// <summary>
        /// The iOS orientation to use during advertisements.
        /// </summary>
        public VGL.IosAdOrientation iosAdOrientation = VGL.IosAdOrientation.All;

        /// <summary>
        /// The Android orientation to use during advertisements.
        /// </summary>
        public VGL.AndroidAdOrientation androidAdOrientation;

        /// <summary>
        /// Whether or not to enable location services for iOS.
        /// </summary>
        public bool locationEnabled = true;

        /// <summary>
        /// Whether or not to enable sounds/music while advertisements are playing.
        /// </summary>
        public bool soundEnabled = true;

        /// <summary>
        /// appId is quoted so an empty or padded id stands out in logs; debugLogging and
        /// iosAdOrientation are not included.
        /// </summary>
        public override string ToString()
        {
            string android = string.Empty;
            android = androidAdOrientation.ToString();
            return string.Format("[VGLManager.Settings: {0} \"{1}\" {2} {3} {4}]", disabled, appId, android, locationEnabled, soundEnabled);
        }
    }

    /// <summary>
    /// General configuration for the editor.
    /// </summary>
    public Settings editor;

    /// <summary>
    /// iOS-specific configuration.
    /// </summary>
    public Settings iOS;

    /// <summary>
    /// Android-specific configuration.
    /// </summary>
    public Settings android;

    #endregion

    #region Singleton management

    private static VGLManager _instance;

    /// <summary>
    /// The last VGLManager to wake becomes the instance; earlier ones are not destroyed.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    #endregion

    #region Private data / methods

    private static VGLSystem _system;

    /// <summary>
    /// Creates the VGL system for this platform using the Android settings.
    /// </summary>
    IEnumerator Start()
    {
		// The Android settings are used on every platform, including the editor.
		Settings settings = android;
        // The editor component is removed before a real system is added so only one VGLSystem
        // stays on the object.
        Destroy(GetComponent<EditorVGL>());
        if (settings.disabled)
        {
            // DummyVGL gets no settings, so system.settings is null when disabled.
            _system = gameObject.AddComponent<DummyVGL>();
        }
        else
        {
            _system = gameObject.AddComponent<AndroidVGL>();
            // Settings are only assigned here; Init still has to be called separately before ads
            // work.
            _system.settings = settings;
        }

        // system is null until this first part of Start has run; code reading it in Awake or
        // earlier Start calls sees null.
        yield return null;
    }


    #endregion
}
