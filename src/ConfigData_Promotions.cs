using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Promotions : ConfigData
{
	/// <summary>
	/// The results screen offers the Nut Doubler after each lifetime game count listed in
	/// nutDoublerGames (space-separated in the text).
	/// </summary>
	[XmlAttribute("promoteNutDoubler")] public bool promoteNutDoubler;
	[XmlAttribute("nutDoublerGames")] public int[] nutDoublerGames = new int[0];
	/// <summary>
	/// A spanner sale runs from saleStart to saleEnd, spanner packs giving saleSpannersPercent more.
	/// </summary>
	[XmlAttribute("saleStart")] public DateTime saleStart;
	[XmlAttribute("saleEnd")] public DateTime saleEnd;
	[XmlAttribute("saleSpannersPercent")] public int saleSpannersPercent;

	public override void Init()
	{
	}
}
