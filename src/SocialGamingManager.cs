using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton entry point for the social gaming service (Google Play Games): picks the back end in
/// Start and exposes it through system, which is null until then.
/// </summary>
public class SocialGamingManager : MonoBehaviour
{
	[Serializable]
	public class Settings
	{
		public bool disabled;

		public bool debugLogging = true;

		public override string ToString()
		{
			return string.Format( "[SocialGamingManager.Settings: {0}]", disabled );
		}
	}

	private static SocialGamingManager _instance;
	private static SocialGamingSystem _system;

	public Settings android;

	public static SocialGamingManager instance
	{
		get
		{
			return _instance;
		}
	}

	public static SocialGamingSystem system
	{
		get
		{
			return _system;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Uses the android settings, which must be assigned in the Inspector.
	/// </summary>
	private IEnumerator Start()
	{
		Settings settings = android;

		if( settings.disabled )
		{
			_system = gameObject.AddComponent<DummySocialGaming>();
		}
		else
		{
			_system = gameObject.AddComponent<AndroidSocialGaming>();
		}
		// The Dummy gets the settings too: the base class reads debugLogging.
		_system.settings = settings;
		_system.Init();

		yield return null;
	}
}
