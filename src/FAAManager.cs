using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton entry point for Flurry analytics and ads: picks the back end in Start and exposes it
/// through system, which is null until then.
/// </summary>
public class FAAManager : MonoBehaviour
{
	[Serializable]
	public class Settings
	{
		public bool disabled;

		public string apiKey;

		public bool debugLogging = true;

		public override string ToString()
		{
			return string.Format("[FAAManager.Settings: {0} \"{1}\"]", disabled, apiKey);
		}
	}

	private static FAAManager _instance;
	private static FAASystem _system;

	public Settings android;

	public static FAAManager instance
	{
		get
		{
			return _instance;
		}
	}

	public static FAASystem system
	{
		get
		{
			return _system;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Uses the android settings, which must be assigned in the Inspector.
	/// </summary>
	IEnumerator Start()
	{
		Settings settings = android;

		if (settings.disabled)
		{
			_system = gameObject.AddComponent<DummyFAA>();
		}
		else
		{
			_system = gameObject.AddComponent<AndroidFAA>();
		}
		// The Dummy gets the settings too: the base class reads debugLogging.
		_system.settings = settings;
		_system.Init();

		yield return null;
	}
}
