/*
 * Holds the Midas social and video reward settings read from XML attributes: links for Facebook,
 * Twitter and a video, and reward amounts that default to 500 nuts, 500 nuts and 1 spanner.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Midas : ConfigData
{
	[XmlAttribute("facebookUrl")] public string facebookUrl;
	[XmlAttribute("facebookUrliOSApp")] public string facebookUrliOSApp;
	[XmlAttribute("facebookNuts")] public int facebookNuts = 500;
	[XmlAttribute("twitterUrl")] public string twitterUrl;
	[XmlAttribute("twitterUrliOSApp")] public string twitterUrliOSApp;
	[XmlAttribute("twitterNuts")] public int twitterNuts = 500;
	[XmlAttribute("videoUrl")] public string videoUrl;
	[XmlAttribute("videoSpanners")] public int videoSpanners = 1;
	
	public override void Init() 
	{
	}
}
