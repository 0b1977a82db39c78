/*
 * Holds the repeated "promoCode" elements of an XML config in promoCodeList; Init does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_PromoCodes : ConfigData
{
	[XmlElement("promoCode")] public List<ConfigData_PromoCodes_PromoCode> promoCodeList = new List<ConfigData_PromoCodes_PromoCode>();

	public override void Init()
	{
	}
}
