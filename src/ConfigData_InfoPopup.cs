/*
 * Holds the repeated "content" elements of an XML config in contentList; Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_InfoPopup : ConfigData
{
	[XmlElement("content")] public List<ConfigData_InfoPopup_Content> contentList = new List<ConfigData_InfoPopup_Content>();

	public override void Init()
	{
	}
}
