/*
 * A scene component that exposes itself and a chosen TWSystem through static properties. Awake
 * records the instance. The Start coroutine removes EditorTW, adds DummyTW if the android settings
 * are disabled and AndroidTW otherwise, calls Init, and then yields one frame.
 */
using UnityEngine;
using Common.Support;
using System.Collections;
using System;

public class TWManager : MonoBehaviour {
	[Serializable]
	public class Settings {
		public bool		disabled			= false;
	
		public string	consumerKey			= null;
		public string	consumerSecret		= null;
		
		public bool		debugLogging		= true;
		
		public override string ToString () {
			return string.Format( "[TWManager.Settings: {0} \"{1}\" \"{2}\"]", disabled, consumerKey, consumerSecret );
		}
	}
	
	private static	TWManager	_instance	= null;
	private static	TWSystem	_system		= null;
	
	public	Settings			editor		= null,
								iOS			= null,
								android		= null,
								wp8			= null,
								w8			= null;
	
	public	static		TWManager	instance		{ get { return _instance; } }
	public	static		TWSystem	system			{ get { return _system; } }
	
	void Awake () {
		_instance = this;
	}
	
	IEnumerator Start () {
		Settings	s = android;
		
		Component.Destroy( GetComponent<EditorTW>() );
		if ( s.disabled ) {
			_system = gameObject.AddComponent<DummyTW>();
		} else {
			_system = gameObject.AddComponent<AndroidTW>();
			// This must happen before Init, because AndroidTW.Init reads the consumer key and
			// secret from settings.
			_system.settings = s;
		}
		_system.Init();
		yield return null;
	}
}
