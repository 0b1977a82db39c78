using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Powerups_Level
{
	/// <summary>
	/// cost: nuts to upgrade to this level; duration: seconds the powerup lasts; reward: nuts a
	/// MegaNut gives; desc: Text key describing the level.
	/// </summary>
	[XmlAttribute("cost")] public int cost;
	[XmlAttribute("duration")] public int duration;
	[XmlAttribute("reward")] public int reward;
	[XmlAttribute("desc")] public string desc;
}
