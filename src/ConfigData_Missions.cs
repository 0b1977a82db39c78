using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Missions : ConfigData
{
	/// <summary>
	/// One entry per mission set, indexed by the set's index.
	/// </summary>
	[XmlElement("missionSet")] public List<ConfigData_Missions_MissionSet> missionSetList = new List<ConfigData_Missions_MissionSet>();

	public override void Init()
	{
	}
}
