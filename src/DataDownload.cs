/*
 * Keeps the game's text data in step with a remote bucket. Awake picks the platform's list name
 * and path segment, then reads and parses any copy cached in persistent storage. BeginDownload
 * fetches a small version file and then fetches the full data only when the version parses to a
 * number above the cached one. That data is parsed and written back to the cache. Once the
 * requests answer, _wadDic holds the new data, the cached data or null, and _completed is set,
 * which WaitUntilCompleted polls and GetVersion checks. Awake must run before BeginDownload, as it
 * sets the names and paths the URLs use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

public class DataDownload : MonoBehaviour
{
	public string testBucketUrl = null;
	public string liveBucketUrl = null;
	public DataAsset dataAsset = null;

	public float versionTimeOutSeconds = 10;
	public float dataTimeOutSeconds = 60;

	[Space(10)]
	public DevelopmentSettings developmentSettings = null;

	[Serializable]
	public class DevelopmentSettings
	{
		public bool noCachedData = false;
		public bool versionDownloadFail = false;
		public bool dataDownloadFail = false;
	}

	private static DataDownload _instance;
	/// <summary>
	/// Parsed from the persistent file in Awake; DownloadCR falls back to it and drops it when
	/// done.
	/// </summary>
	private Dictionary<string,string> _cachedWadDic = null;
	/// <summary>
	/// Null until DownloadCR fills it from a download or the cached copy; isValid is just a test of
	/// this field.
	/// </summary>
	private Dictionary<string,string> _wadDic = null;
	private bool _completed = false;
	private string _wadName = null;
	private string _platform = null;
	private string _cacheFilePath = null;

	private Encoding _encoding = UTF8Encoding.UTF8;

	public static DataDownload instance {
		get { return _instance; }
	}

	public bool isValid {
		get { return !(_wadDic == null); }
	}

	void Awake()
	{
		_instance = this;

		DontDestroyOnLoad( gameObject );

		switch (Toolbox.UnityPlatform.id) {
		case Toolbox.UnityPlatform.Id.UNITY_IPHONE:
			_wadName = dataAsset.iOS.name;
			_platform = "ios";
			break;
		case Toolbox.UnityPlatform.Id.UNITY_ANDROID:
			_wadName = dataAsset.android.name;
			_platform = "android";
			break;
		case Toolbox.UnityPlatform.Id.UNITY_WP8:
			_wadName = dataAsset.wp8.name;
			_platform = "wp8";
			break;
		case Toolbox.UnityPlatform.Id.UNITY_STANDALONE_OSX:
			// Without an osx list, Mac builds use the iOS list name and the "ios" path segment,
			// matching Data's fallback.
			_wadName = dataAsset.osx == null ? dataAsset.iOS.name : dataAsset.osx.name;
			_platform = dataAsset.osx == null ? "ios" : "osx";
			break;
		case Toolbox.UnityPlatform.Id.UNITY_STANDALONE_WIN:
			_wadName = dataAsset.win == null ? dataAsset.iOS.name : dataAsset.win.name;
			_platform = dataAsset.win == null ? "ios" : "win";
			break;
		case Toolbox.UnityPlatform.Id.UNITY_METRO:
			_wadName = dataAsset.w8Store.name;
			_platform = "w8";
			break;
		case Toolbox.UnityPlatform.Id.UNKNOWN:
		default:
			break;
		}

		// A list named "texts", for example, gives <persistentDataPath>/texts, so the cache file
		// takes the list's name.
		_cacheFilePath = string.Format ("{0}/{1}", Application.persistentDataPath, _wadName);

		bool fileExists = File.Exists(_cacheFilePath);
		
		if (fileExists) {
			
			string s = File.ReadAllText(_cacheFilePath, _encoding);
			_cachedWadDic = ParseWad(s);
			
		} else {

		}

		// Trimmed so whitespace around the configured values never ends up inside BuildUrl's URLs.
		testBucketUrl = testBucketUrl.Trim();
		liveBucketUrl = liveBucketUrl.Trim();
	}

	public void BeginDownload(bool isLive)
	{
		StartCoroutine( DownloadCR(isLive) );
	}

	public IEnumerator WaitUntilCompleted()
	{
		while (!_completed) yield return null;
	}

	public string GetVersion() 
	{
		if (_completed && isValid) {
			return GetVersion( _wadDic );
		}
		return null;
	}

	public long GetVersionAsInt()
	{
		if (_completed && isValid) {
			return GetVersionAsInt( _wadDic );
		}
		return 0;
	}

	public string GetText(string name)
	{

		UnityEngine.Debug.Log ("AW completed "+_completed);
		UnityEngine.Debug.Log ("AW isValid "+isValid);
		UnityEngine.Debug.Log ("AW " + name+ " in data " +  _wadDic.ContainsKey (name));
		string t = null;

		if (_wadDic.ContainsKey (name)) {
			t = _wadDic[name];
		}

		return t;
	}

	private IEnumerator DownloadCR( bool isLive ) {

		bool wait = true;
		// Stays 0 when nothing is cached, so any positive remote version triggers the data
		// download.
		long cachedDataVersion = 0;
		bool downloadWad = false;

		if (_cachedWadDic == null) {
		} else {
			cachedDataVersion = GetVersionAsInt( _cachedWadDic );
		}

		var url = BuildUrl (_platform, _wadName, isLive, false);

		// The callback sets the flags the coroutine reads; wait keeps the loop below spinning
		// until it has run.
		Toolbox.Download.BeginDownload (url, versionTimeOutSeconds, null,
			(bool success, WWW www, object context) => {
				
				if (success) {
					
					// A non-numeric reply counts as no newer version, so the cached copy is kept.
					long newVersion;
					// With cached version 5, a reply of "6" downloads the data, while "5", "4" or
					// "abc" keep the cached copy, which may be null.
					if(long.TryParse (www.text, out newVersion) && newVersion > cachedDataVersion){
						downloadWad = true;
					} else {
						_wadDic = _cachedWadDic;
					}
					
				}else{
					_wadDic = _cachedWadDic;
				}
				
				wait = false;
			});

		while (wait) yield return null;

		// download data
		if (downloadWad) {
			wait = true;
			url = BuildUrl (_platform, _wadName, isLive, true);
			Toolbox.Download.BeginDownload (url, dataTimeOutSeconds, null, 
				(bool success, WWW www, object context) => {

					if (success) {
						
						var w = www.text;
						_wadDic = ParseWad(w);
						// Only text that parsed is written, so the cache file never holds a reply
						// that failed to parse.
						if (_wadDic != null)
							File.WriteAllText(_cacheFilePath, w, _encoding);
						
					}
					// A failed download, or a reply that is no wad, keeps the cached copy.
					if (_wadDic == null) {
						
						if(_cachedWadDic != null){
							_wadDic = _cachedWadDic;
						}
						
					}
					
					wait = false;
					
				});
		}

		while (wait) yield return null;
		
		// Set only after both waits, so GetVersion and WaitUntilCompleted see the final _wadDic.
		_completed = true;

		// If the fallback was used, _wadDic still refers to the same dictionary.
		_cachedWadDic = null;
	}

	string BuildUrl(string platform, string name, bool isLive, bool isWad) {
		string bucketUrl = isLive ? liveBucketUrl : testBucketUrl;
		// With platform "android", name "texts" and test mode, this gives
		// <bucket>/data/android/texts/test/dv.txt for the version and …/texts.txt for the data.
		// The tick count makes each URL distinct so HTTP caches cannot serve an old reply.
		return string.Format ("{0}/data/{1}/{2}/{3}/{4}.txt?dummy={5}", bucketUrl, platform, name, isLive ? "live" : "test", isWad ? name : "dv" , DateTime.Now.Ticks);
	}

	private Dictionary<string,string> ParseWad(string wad)
	{
		Dictionary<string,string> dic = null;
		// A text that is no wad (a server's error page, a cut download) or fails a checksum gives null.
		try { dic = Toolbox.TextWad.ParseWad (wad, null, null); } catch (Exception) { }
		if (dic != null)
			Debug.Log ("AW version=" + dic["version"] + " count= " + dic["count"]);
		return dic;
	}

	private string GetVersion(Dictionary<string,string> dic)
	{
		string v = null;
		if (dic.ContainsKey ("version")) {
			v = dic["version"];
		}
		return v;
	}

	private long GetVersionAsInt(Dictionary<string,string> dic)
	{
		long v = 0;
		string s = GetVersion (dic);
		// TryParse writes 0 on failure, so a missing or non-numeric version reads as 0.
		if (s != null && !long.TryParse (s, out v)) {
		}
		return v;
	}
}
