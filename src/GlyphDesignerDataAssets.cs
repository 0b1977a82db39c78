using System;
using UnityEngine;
using System.Linq;

public class GlyphDesignerDataAssets : MyScriptableObject
{
	public GlyphDesignerDataAsset[] assets = null;
	
	public static GlyphDesignerDataAssets _object = null;

	public static GlyphDesignerDataAssets GetObject()
	{
		if (null == _object)
		{
			const string NAME = "GlyphDesignerDataAssets";
			//try to find an existing one in our editor scene
			//(this is easier to find in editor than 'fake' prefab object)
			GlyphDesignerDataAssets[] objects = Resources.FindObjectsOfTypeAll(typeof(GlyphDesignerDataAssets)) as GlyphDesignerDataAssets[];
			// An instance already loaded in memory is used ahead of loading from Resources.
			if (objects.Length == 0)
			{
				//no instance found so try loading it
				string path = (NAME);
				Debug.Log ("Load: " + path);
				// Stays null if no resource of that name exists, and then the next call searches
				// again.
				_object = Resources.Load(path, typeof(GlyphDesignerDataAssets)) as GlyphDesignerDataAssets;
			}
			else
			{
				//one already exists so use that
				//doesn't need saving as it should have been saved under another scene
				_object = objects[0];
			}
		}
		return _object;
	}

	public GlyphDesignerDataAsset GetDataAsset(string name)
	{
		var nameLower = name.ToLower();

		// The name match ignores case. Returns null when nothing matches.
		return assets.FirstOrDefault<GlyphDesignerDataAsset>(a => a.name.ToLower().CompareTo(nameLower) == 0);
	}
}
