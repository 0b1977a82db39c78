/*
 * Static helpers with no shared state: they find orthographic cameras by layer, open URLs and
 * progress dialogs through the Android plugin, convert objects to and from XML or JSON text,
 * format integers and clone prefab components under a parent.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;

using UnityEngine;

using Prime31;

public static class Helper
{
	public static Camera[] FindAllOrthoCameras()
	{
		var cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[];
		return cameras.Where(camera => camera.isOrthoGraphic).ToArray();
	}

	public static Camera FindFirstOrthoCameraThatRendersLayer(int layer)
	{
		// Layer 5 gives a mask of 32, so a camera matches when bit 5 of its culling mask is set.
		int mask = (int)Mathf.Pow(2, layer);
		var cameras = FindAllOrthoCameras();
		return cameras.FindFirstOrDefault(camera => (0 != (camera.cullingMask & mask)));
	}

	public static bool TryOpenURL(string url)
	{
		if (!string.IsNullOrEmpty(url))
		{
			EtceteraAndroid.showWebView(url);
			// True means the web view was requested, not that the page loaded.
			return true;
		}
		else
		{
			return false;
		}
	}

	public static void ShowActivityView(string text = null)
	{
		if (null == text)
		{
			// A null text still shows the dialog, just with an empty message.
			EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
		}
		else
		{
			EtceteraAndroid.showProgressDialog(string.Empty, text);
		}
	}

	public static void HideActivityView()
	{
		EtceteraAndroid.hideProgressDialog();
	}

	
	public static T ObjectFromXmlText<T>(string text) where T : class
	{
		var serialiser = new XmlSerializer(typeof(T));
		// Malformed XML makes Deserialize throw rather than return null.
		return serialiser.Deserialize(new StringReader(text)) as T;
	}
	
	public static string ObjectToXmlText<T>(T obj) where T : class
	{
		var serialiser = new XmlSerializer(typeof(T));
		var writer = new StringWriter();
		serialiser.Serialize(writer, obj);
		return writer.ToString();
	}

	public static T ObjectFromJsonText<T>(string text) where T : class
	{
		var dictionary = text.dictionaryFromJson();
		return dictionary.toClass<T>();
	}

	public static string ObjectToJsonText<T>(T obj) where T : class
	{
		var dictionary = obj.toDictionary();
		return dictionary.toJson();
	}

	//if 0 then returns "0"
	//otherwise returns number with commas every 3 digits e.g. "3,000" "-1,500"
	public static string FormatNumber(int number)
	{
		if (0 == number)
			return "0";
		// The "#,#" pattern renders zero as an empty string, hence the check above; the invariant
		// culture keeps the comma separator on every device locale, e.g. 3000 gives "3,000".
		return number.ToString("#,#", CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// instantiate object from prefab - duplicate ui widget
	/// </summary>
	public static T Instantiate<T>(T original, Transform parent, Vector3 localPosition) where T : Component
	{
		var newWidget = UnityEngine.Object.Instantiate(original) as T;
		newWidget.transform.parent = parent;
		// Local position is set after parenting so it is measured in the new parent's space.
		newWidget.transform.localPosition = localPosition;
		return newWidget;
	}
	
	/// <summary>
	/// instantiate object from prefab - duplicate ui widget
	/// using default local position = Vector3.zero
	/// </summary>
	public static T Instantiate<T>(T original, Transform parent) where T : Component
	{
		return Instantiate(original, parent, Vector3.zero);
	}
	
	/// <summary>
	/// instantiate object from prefab - duplicate ui widget
	/// using default parent = null and local position = Vector3.zero
	/// </summary>
	public static T Instantiate<T>(T original) where T : Component
	{
		// With a null parent the clone stays at the scene root.
		return Instantiate(original, null);
	}
}
