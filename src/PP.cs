using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A small saved store beside PersistentData: SaveObject keeps an object as JSON in PlayerPrefs
/// under "PP." and its type's name, LoadObject reads it back (null if none is kept); WriteToDisk
/// writes PlayerPrefs out.
/// </summary>
public class PP : MySingletonMonoBehaviour<PP>
{
	public void SaveObject(object obj)
	{
		PlayerPrefs.SetString("PP." + obj.GetType().FullName, JsonConvert.SerializeObject(obj));
	}

	public T LoadObject<T>() where T : class
	{
		string json = PlayerPrefs.GetString("PP." + typeof(T).FullName, string.Empty);
		return json.Length > 0 ? JsonConvert.DeserializeObject<T>(json) : null;
	}

	public void WriteToDisk()
	{
		PlayerPrefs.Save();
	}
}
