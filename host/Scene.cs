// The start: builds the objects of the game's scene in code, as Unity would load them, for the host and the tests.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
	/// <summary>The config texts (data/ of the repository), copied beside the program.</summary>
	public static string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");

	/// <summary>Resets the world and builds the scene; persistentDataPath keeps the save between two builds.</summary>
	public static void Build(string persistentDataPath = null)
	{
		StandIn.Reset();
		if (persistentDataPath != null)
			StandIn.SetPersistentDataPath(persistentDataPath);

		new GameObject("Data").AddComponent<Data>().dataAsset = LoadDataAsset();
	}

	/// <summary>A DataAsset whose android list holds every text of data/ as a TextAsset named after its file.</summary>
	public static DataAsset LoadDataAsset()
	{
		var list = ScriptableObject.CreateInstance<DataListAsset>();
		list.textAssets = Directory.GetFiles(dataFolder).OrderBy(f => f)
			.Select(f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllText(f))).ToArray();
		var asset = ScriptableObject.CreateInstance<DataAsset>();
		asset.android = list;
		return asset;
	}
}
