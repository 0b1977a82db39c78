using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_DailyChallenge_Day
{
	/// <summary>
	/// Cogs to collect that day, and the prize: quantity nuts or quantity mystery boxes.
	/// </summary>
	[XmlAttribute("cogs")] public int cogs;
	[XmlAttribute("prize")] public DailyChallengePrize prize;
	[XmlAttribute("quantity")] public int quantity;
}
