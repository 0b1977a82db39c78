using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Collection_Item
{
	/// <summary>
	/// The garage car or driver id the item stands for, which is also its sprite element name.
	/// </summary>
	[XmlAttribute("id")] public string id;
}
