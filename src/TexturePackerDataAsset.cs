using UnityEngine;
using System;

/// <summary>
/// The frames of one TexturePacker atlas: for each packed image, its name, its size in pixels and
/// where the original image lies in the atlas.
/// </summary>
public class TexturePackerDataAsset : MyScriptableObject
{
	[Serializable]
	public class UVRect
	{
		public Vector2 uvMin;
		public Vector2 uvMax;

		/// <summary>
		/// Maps a UV in the image's own 0..1 space to the atlas; UVs outside 0..1 map past the
		/// image's edges.
		/// </summary>
		public Vector2 LocalUVToAtlasUV(Vector2 uv)
		{
			return new Vector2(
				uvMin.x + (uvMax.x - uvMin.x) * uv.x,
				uvMin.y + (uvMax.y - uvMin.y) * uv.y);
		}
	}

	[Serializable]
	public class Element
	{
		public string name;
		public Vector2 size;
		// The untrimmed image's rectangle in atlas UVs.
		public UVRect original;
	}

	[SerializeField]
	private Element[] elements = null;

	/// <summary>
	/// The element with exactly this name, or null.
	/// </summary>
	public Element FindElement(string textureName)
	{
		if (elements != null)
		{
			for (int i = 0; i < elements.Length; i++)
			{
				if (elements[i] != null && string.Equals(elements[i].name, textureName, StringComparison.Ordinal))
				{
					return elements[i];
				}
			}
		}
		return null;
	}
}
