/*
 * Holds the repeated "powerup" elements of an XML config in powerupList; Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Powerups : ConfigData
{
	[XmlElement("powerup")] public List<ConfigData_Powerups_Powerup> powerupList = new List<ConfigData_Powerups_Powerup>();

	public override void Init()
	{
	}
}
