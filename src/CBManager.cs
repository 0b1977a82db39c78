using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Main Chartboost C# class. It can be interogated to see
/// if the Chartboost system is ready and if there are ad
/// units available for a given location. For more complex
/// calls it might be a good idea to use this class as an
/// entry point to the Chartboost environment. Note that
/// generally it uses CBSystem to actually send messages to
/// the underlying Chartboost Objective-C or Android
/// systems.
/// </summary>
public class CBManager : MonoBehaviour
{
	[Serializable]
	public class Config
	{
		public bool disabled;
		public string appId;
		public string appSignature;
		
		public bool debugLogging = true;
		
		public override string ToString()
		{
			return string.Format("[CBManager.Config: {0} \"{1}\" \"{2}\"]", disabled, appId, appSignature);
		}
	}
	
	private static CBManager _instance;
	private static CBSystem _system;
	
	public Config editor;
	public Config iOS;
	public Config android_google;
	public Config android_amazon;
	
	public static CBManager instance {
		get {
			return _instance;
		}
	}
	
	public static CBSystem system {
		get {
			return _system;
		}
	}
	
	public static Config config {
		get;
		private set;
	}
	
	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Chooses the Amazon or Google config at start and attaches the matching CBSystem component.
	/// </summary>
	IEnumerator Start()
	{
		string appId = null;
		string appSignature = null;

		// remove Editor platform
		Destroy(GetComponent<EditorCB>());

		if (AndroidUtils.isAmazonBuild) {
			config = android_amazon;
		}
		else {
			config = android_google;
		}

		// A disabled config is cleared to null, so later reads of config.debugLogging in CBSystem
		// helpers would hit a null config.
		if (config.disabled) {
			config = null;
			_system = gameObject.AddComponent<DummyCB>();

		} else {
			_system = gameObject.AddComponent<AndroidCB>();

			appId = config.appId;
			appSignature = config.appSignature;
		}
		
		// DummyCB receives null id and signature; its Init ignores them.
		_system.Init(appId, appSignature);

		yield return null;
	}	
}
