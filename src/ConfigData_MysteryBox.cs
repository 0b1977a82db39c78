using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_MysteryBox : ConfigData
{
	/// <summary>
	/// The prizes of a normal box and of a special one.
	/// </summary>
	[XmlElement("prize")] public List<ConfigData_MysteryBox_Prize> prizeList = new List<ConfigData_MysteryBox_Prize>();
	[XmlElement("specialPrize")] public List<ConfigData_MysteryBox_Prize> specialPrizeList = new List<ConfigData_MysteryBox_Prize>();

	public override void Init()
	{
	}
}
