using System;
using System.Xml.Serialization;

[Serializable]
public class ConfigData_Misc : ConfigData
{
	/// <summary>
	/// Ads: at least adMinSecs between two ads, none before adEmbargo games, and which network
	/// shows on Home, on the first results, on every adOnResultsFreq-th results and every
	/// adOnExitPitstopFreq-th pitstop exit.
	/// </summary>
	[XmlAttribute("adMinSecs")] public int adMinSecs;
	[XmlAttribute("adEmbargo")] public int adEmbargo;
	[XmlAttribute("adOnHome")] public Ads.AdType adOnHome;
	[XmlAttribute("adOnFirstResults")] public Ads.AdType adOnFirstResults;
	[XmlAttribute("adOnResults")] public Ads.AdType adOnResults;
	[XmlAttribute("adOnResultsFreq")] public int adOnResultsFreq;
	[XmlAttribute("adOnExitPitstop")] public Ads.AdType adOnExitPitstop;
	[XmlAttribute("adOnExitPitstopFreq")] public int adOnExitPitstopFreq;
	[XmlAttribute("flurrySpace")] public string flurrySpace;

	[XmlAttribute("facebookLinkUrl")] public string facebookLinkUrl;
	[XmlAttribute("privacyPolicyUrl")] public string privacyPolicyUrl;
	[XmlAttribute("supportUrl")] public string supportUrl;
	[XmlAttribute("creditsUrl")] public string creditsUrl;

	[XmlAttribute("facebookLoginReward")] public int facebookLoginReward;
	[XmlAttribute("rateThisAppSpannerReward")] public int rateThisAppSpannerReward;
	[XmlAttribute("socialBragRewards")] public bool socialBragRewards;
	[XmlAttribute("socialBragNutReward")] public int socialBragNutReward;
	[XmlAttribute("socialBragSpannerReward")] public int socialBragSpannerReward;

	/// <summary>
	/// Chunks pick easy obstacle groups first and hard ones later in a run.
	/// </summary>
	[XmlAttribute("rampDifficulty")] public bool rampDifficulty;

	public override void Init()
	{
	}
}
