using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A small saved store beside PersistentData: SaveObject keeps an object as JSON in PlayerPrefs
/// under "PP." and its type's name; WriteToDisk writes PlayerPrefs out.
/// </summary>
public class PP : MySingletonMonoBehaviour<PP>
{
	public void SaveObject(object obj)
	{
		PlayerPrefs.SetString("PP." + obj.GetType().FullName, JsonConvert.SerializeObject(obj));
	}

	public void WriteToDisk()
	{
		PlayerPrefs.Save();
	}
}
