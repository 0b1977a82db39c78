using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Powerups_Powerup
{
	[XmlAttribute("type")] public PowerupType type;

	/// <summary>
	/// Indexed by upgrade level, 0 to PowerupManager.MaxLevel.
	/// </summary>
	[XmlElement("level")] public List<ConfigData_Powerups_Level> levels = new List<ConfigData_Powerups_Level>();
}
