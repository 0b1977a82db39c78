/*
 * Looks up named text, first in DataDownload's data once that is valid, then in the bundled
 * DataAsset list for the running platform. Desktop builds fall back to the iOS list when their own
 * is absent. The instance set in Awake is exposed statically.
 */
using UnityEngine;

public class Data : MonoBehaviour {

	private static Data _instance = null;
	
	public static Data instance {
		get { return _instance; }
	}

	public DataAsset dataAsset = null;

	void Awake() {
		_instance = this;
	}

	public string GetVersion() {

		string v = null;

		if (DataDownload.instance != null && DataDownload.instance.isValid) {
			v = DataDownload.instance.GetVersion ();
		}

		return v;
	}

	public string GetText(string name) {

		string t = null;

		if (DataDownload.instance != null && DataDownload.instance.isValid) {
			t = DataDownload.instance.GetText (name);
		}
		// A valid download that lacks the name also falls through to the bundled list.
		if (t == null) {

			DataListAsset asset = null;
			switch (Toolbox.UnityPlatform.id) {
			case Toolbox.UnityPlatform.Id.UNITY_IPHONE:
				asset = dataAsset.iOS;
				break;
			case Toolbox.UnityPlatform.Id.UNITY_ANDROID:
				asset = dataAsset.android;
				break;
			case Toolbox.UnityPlatform.Id.UNITY_WP8:
				asset = dataAsset.wp8;
				break;
			case Toolbox.UnityPlatform.Id.UNITY_METRO:
				asset = dataAsset.w8Store;
				break;
			case Toolbox.UnityPlatform.Id.UNITY_STANDALONE_OSX:
				// fallback to ios
				asset = dataAsset.osx == null ? dataAsset.iOS : dataAsset.osx;
				break;
			case Toolbox.UnityPlatform.Id.UNITY_STANDALONE_WIN:
				// fallback to ios
				asset = dataAsset.win == null ? dataAsset.iOS : dataAsset.win;
				break;
			case Toolbox.UnityPlatform.Id.UNKNOWN:
			default:
				break;
			}

			// For UNKNOWN platforms or a missing list, asset is null here, and so is the text.
			TextAsset ta = asset == null ? null : asset.GetTextAsset (name);

			if (ta != null) {
				t = ta.text;
			}
		}

		return t;
	}

	public void UnloadDataAsset() {

		// Both references are dropped before Resources.UnloadAsset, so no field points at the
		// unloaded asset.
		DataAsset unloaded = dataAsset;

		dataAsset = null;
		
		if (DataDownload.instance) {
			DataDownload.instance.dataAsset = null;
		}
		
		Resources.UnloadAsset (unloaded);
	}
}
