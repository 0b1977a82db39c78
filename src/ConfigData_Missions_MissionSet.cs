using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Missions_MissionSet
{
	/// <summary>
	/// Nuts to skip one mission of the set.
	/// </summary>
	[XmlAttribute("missionSkipCost")] public int missionSkipCost;
}
