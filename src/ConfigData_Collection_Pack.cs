using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Collection_Pack
{
	/// <summary>
	/// id is kept in the save once the reward is taken; name is a Text key; the pack's three
	/// items earn rewardType.
	/// </summary>
	[XmlAttribute("id")] public int id;
	[XmlAttribute("name")] public string name;
	[XmlAttribute("rewardType")] public Collection.RewardType rewardType;
	[XmlElement("item")] public List<ConfigData_Collection_Item> itemList = new List<ConfigData_Collection_Item>();
}
