using System;
using System.Collections;
using UnityEngine;


public class FBManager : MonoBehaviour
{
	#region MonoBehaviour
	
	private void Awake()
	{
		_instance = this;
	}
	
	private IEnumerator Start()
	{
#if UNITY_IPHONE
		Settings settings = iOS;
#elif UNITY_ANDROID
		Settings settings = android;
#elif UNITY_WP8
		Settings settings = wp8;
#else
		Settings settings = editor;
#endif

		Destroy( GetComponent<EditorFB>() );
		if( settings.disabled )
		{
			_system = gameObject.AddComponent<DummyFB>();
		}
		else
		{
#if UNITY_IPHONE
			_system = gameObject.AddComponent<iOSFB>();	
#elif UNITY_ANDROID
			_system = gameObject.AddComponent<AndroidFB>();
#elif UNITY_WP8
			_system = gameObject.AddComponent<WP8FB>();
#endif

			_system.settings = settings;
		}		

		_system.Init();

		yield return null;
	}

	#endregion

	public static FBManager instance
	{
		get
		{
			return _instance;
		}
	}

	public static FBSystem system
	{
		get
		{
			return _system;
		}
	}

	[Serializable]
	public class Settings 
	{
		public bool disabled;
		
		public bool babysitter;
		
		public bool debugLogging = true;

		public override string ToString()
		{
			return string.Format( "[FBManager.Settings: {0} {1}]", disabled, babysitter );
		}
	}

	public Settings editor;

	public Settings iOS;
	
	public Settings android;

	public Settings wp8;

	private static FBManager _instance;
	
	private static FBSystem _system;
}
