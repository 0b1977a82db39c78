using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// The game's tuning, one static section per data text of the same name (e.g. garage is read
/// from "garage"), through Data.GetText so a downloaded text wins over the bundled one. Each
/// text is the section's XML with the section name as root element. Loading begins in Awake and
/// completes there when Data is already awake and no data download is pending; otherwise it
/// waits for them. WaitUntilInitialised ends once every section is read. A text that is missing
/// or does not parse logs an error and leaves its section at the defaults (empty lists).
/// </summary>
public class Config : MySingletonMonoBehaviour<Config>
{
	public static ConfigData_Misc misc = new ConfigData_Misc();
	public static ConfigData_Midas midas = new ConfigData_Midas();
	public static ConfigData_Garage garage = new ConfigData_Garage();
	public static ConfigData_HouseAds houseAds = new ConfigData_HouseAds();
	public static ConfigData_Promotions promotions = new ConfigData_Promotions();
	public static ConfigData_Powerups powerups = new ConfigData_Powerups();
	public static ConfigData_DailyChallenge dailyChallenge = new ConfigData_DailyChallenge();
	public static ConfigData_MysteryBox mysteryBox = new ConfigData_MysteryBox();
	public static ConfigData_Missions missions = new ConfigData_Missions();
	public static ConfigData_Collection collection = new ConfigData_Collection();
	public static ConfigData_PromoCodes promoCodes = new ConfigData_PromoCodes();
	public static ConfigData_InfoPopup infoPopup = new ConfigData_InfoPopup();
	public static ConfigData_FreeStuff freeStuff = new ConfigData_FreeStuff();
	public static ConfigData_Shop shop = new ConfigData_Shop();

	// One serializer per section type, as building one is slow.
	private static Dictionary<Type, XmlSerializer> _serializers = new Dictionary<Type, XmlSerializer>();

	protected override void Awake()
	{
		base.Awake();

		StartCoroutine(LoadCR());
	}

	IEnumerator LoadCR()
	{
		while (Data.instance == null) {
			yield return null;
		}

		// A data download, when there is one, finishes first (whether or not it got a wad) so
		// its texts are the ones read.
		if (DataDownload.instance != null) {
			yield return StartCoroutine(DataDownload.instance.WaitUntilCompleted());
		}

		misc = Read<ConfigData_Misc>("misc");
		midas = Read<ConfigData_Midas>("midas");
		garage = Read<ConfigData_Garage>("garage");
		houseAds = Read<ConfigData_HouseAds>("houseAds");
		promotions = Read<ConfigData_Promotions>("promotions");
		powerups = Read<ConfigData_Powerups>("powerups");
		dailyChallenge = Read<ConfigData_DailyChallenge>("dailyChallenge");
		mysteryBox = Read<ConfigData_MysteryBox>("mysteryBox");
		missions = Read<ConfigData_Missions>("missions");
		collection = Read<ConfigData_Collection>("collection");
		promoCodes = Read<ConfigData_PromoCodes>("promoCodes");
		infoPopup = Read<ConfigData_InfoPopup>("infoPopup");
		freeStuff = Read<ConfigData_FreeStuff>("freeStuff");
		shop = Read<ConfigData_Shop>("shop");

		Initialised();
	}

	static T Read<T>(string name) where T : ConfigData, new()
	{
		T section = null;

		try {
			string text = Data.instance.GetText(name);

			if (text == null) {
				Debug.LogError(string.Format("Config: no data text \"{0}\"; {1} keeps its defaults", name, typeof(T).Name));
			} else {
				using (StringReader reader = new StringReader(text)) {
					section = (T)GetSerializer(typeof(T), name).Deserialize(reader);
				}
			}
		} catch (Exception e) {
			// XmlSerializer wraps the reason (bad enum name, bad number...) in InnerException.
			string reason = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
			Debug.LogError(string.Format("Config: can't read data text \"{0}\": {1}", name, reason));
		}

		if (section == null) {
			section = new T();
		}

		section.Init();

		return section;
	}

	static XmlSerializer GetSerializer(Type type, string rootName)
	{
		XmlSerializer serializer;

		if (!_serializers.TryGetValue(type, out serializer)) {
			serializer = new XmlSerializer(type, new XmlRootAttribute(rootName));
			_serializers.Add(type, serializer);
		}

		return serializer;
	}
}
