using System;
using UnityEngine;

/// <summary>
/// The player's music and sound effect switches. They live in the save (PersistentData.settings),
/// so each change is saved; onSet reports a change after the value is stored.
/// </summary>
public class Settings : MonoBehaviour
{
	public static Action<SettingType> onSet;

	private static Settings _instance;
	public static Settings instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public bool musicOn
	{
		get
		{
			// Before the save exists, everything is on.
			return PersistentData.instance == null || PersistentData.settings.musicOn;
		}
		set
		{
			if (value != musicOn)
			{
				PersistentData.settings.musicOn = value;
				Changed(SettingType.Music);
			}
		}
	}

	public bool sfxOn
	{
		get
		{
			return PersistentData.instance == null || PersistentData.settings.sfxOn;
		}
		set
		{
			if (value != sfxOn)
			{
				PersistentData.settings.sfxOn = value;
				Changed(SettingType.Sfx);
			}
		}
	}

	void Changed(SettingType type)
	{
		PersistentData.instance.Save(true);

		if (onSet != null)
		{
			onSet(type);
		}
	}
}
