using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_InfoPopup_Content
{
	/// <summary>
	/// The garage item id the popup is about, which is also the name of its picture.
	/// </summary>
	[XmlAttribute("id")] public string id;

	/// <summary>
	/// An empty URL hides its button.
	/// </summary>
	[XmlAttribute("watchUrl")] public string watchUrl = string.Empty;
	[XmlAttribute("buyUrl")] public string buyUrl = string.Empty;

	/// <summary>
	/// Text keys.
	/// </summary>
	[XmlAttribute("titleText")] public string titleText;
	[XmlAttribute("text0")] public string text0;
	[XmlAttribute("text1")] public string text1;
	[XmlAttribute("blurbText")] public string blurbText;
}
