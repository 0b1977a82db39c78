/*
 * Reads the videosPerDay attribute and the repeated "item" elements of an XML config into fields;
 * Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_FreeStuff : ConfigData
{
	[XmlAttribute("videosPerDay")] public int videosPerDay;
	[XmlElement("item")] public List<ConfigData_FreeStuff_Item> list = new List<ConfigData_FreeStuff_Item>();

	public override void Init()
	{
	}
}
