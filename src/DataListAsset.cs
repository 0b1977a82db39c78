using UnityEngine;
using System.Linq;

public class DataListAsset : ScriptableObject
{
	public TextAsset[] textAssets = null;

	public TextAsset GetTextAsset(string name) {

		TextAsset t = null;

		if (textAssets != null) {

			// Compares hash codes first, then the names, so a name that only shares a hash never matches.
			int hash = name.GetHashCode();
			t = textAssets.FirstOrDefault( (TextAsset asset) => asset != null && asset.name.GetHashCode() == hash && asset.name == name );
		}

		return t;
	}
}
