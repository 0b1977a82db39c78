using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_FreeStuff_Item
{
	/// <summary>
	/// name names the item's box; the offer pays nuts or spanners, and a oneTimeOnly offer is
	/// not offered again once taken.
	/// </summary>
	[XmlAttribute("id")] public FreeStuffId id;
	[XmlAttribute("name")] public string name;
	[XmlAttribute("nuts")] public int nuts;
	[XmlAttribute("spanners")] public int spanners;
	[XmlAttribute("oneTimeOnly")] public bool oneTimeOnly;
	[XmlAttribute("url")] public string url;
}
