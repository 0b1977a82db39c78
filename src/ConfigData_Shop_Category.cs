using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Shop_Category
{
	/// <summary>
	/// title is a Text key for the category's heading.
	/// </summary>
	[XmlAttribute("id")] public ShopCategoryId id;
	[XmlAttribute("title")] public string title;
}
