/*
 * Holds the repeated "day" elements of an XML config in dayList; Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_DailyChallenge : ConfigData
{
	[XmlElement("day")] public List<ConfigData_DailyChallenge_Day> dayList = new List<ConfigData_DailyChallenge_Day>();

	public override void Init()
	{
	}
}
