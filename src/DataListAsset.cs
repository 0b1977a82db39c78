using UnityEngine;
using System.Linq;

public class DataListAsset : ScriptableObject
{
	public TextAsset[] textAssets = null;

	public TextAsset GetTextAsset(string name) {

		TextAsset t = null;

		if (textAssets != null) {

			// Matches on string hash codes, so two names sharing a hash return the first asset
			// listed.
			int hash = name.GetHashCode();
			t = textAssets.FirstOrDefault( (TextAsset asset) => asset != null && asset.name.GetHashCode() == hash );
		}

		return t;
	}
}
