using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_MysteryBox_Prize
{
	/// <summary>
	/// id is the prize's row in the prizes popup (0 first); quantity of type is given.
	/// </summary>
	[XmlAttribute("id")] public int id;
	[XmlAttribute("type")] public MysteryBoxPrizeType type;
	[XmlAttribute("quantity")] public int quantity;
}
