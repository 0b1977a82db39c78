/*
 * Holds the repeated "pack" elements of an XML config in packList; Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Collection : ConfigData
{
	[XmlElement("pack")] public List<ConfigData_Collection_Pack> packList = new List<ConfigData_Collection_Pack>();

	public override void Init()
	{
	}
}
