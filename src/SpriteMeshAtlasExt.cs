using UnityEngine;

/// <summary>
/// Shows one element of an atlas (by its name) in one element of the SpriteMesh on this object,
/// with its own colour and visibility. Changes to elementName and color show after ApplyChanges;
/// visible shows at once.
/// </summary>
[RequireComponent(typeof(SpriteMesh))]
public class SpriteMeshAtlasExt : MonoBehaviour
{
	public AtlasAsset atlas;
	public string elementName = "";
	// A field, so callers can write color.a.
	public Color color = Color.white;
	// Which of the SpriteMesh's elements this one draws.
	public int elementIndex;

	[SerializeField] bool _visible = true;

	SpriteMesh _spriteMesh;

	public SpriteMesh spriteMesh
	{
		get
		{
			if (_spriteMesh == null)
			{
				_spriteMesh = GetComponent<SpriteMesh>();
			}
			return _spriteMesh;
		}
	}

	public bool visible
	{
		get { return _visible; }
		set
		{
			_visible = value;
			spriteMesh.GetElement(elementIndex).visible = value;
			spriteMesh.ApplyChanges();
		}
	}

	void Awake()
	{
		ApplyChanges();
	}

	public void SetAlpha(float alpha)
	{
		color.a = alpha;
		ApplyChanges();
	}

	/// <summary>
	/// Writes colour and visibility into the mesh element, and the size of the atlas element named
	/// elementName when the atlas has one.
	/// </summary>
	public void ApplyChanges()
	{
		SpriteMesh.Element element = spriteMesh.GetElement(elementIndex);
		element.color = color;
		element.visible = _visible;

		if (atlas != null && atlas.dataAsset != null && !string.IsNullOrEmpty(elementName))
		{
			TexturePackerDataAsset.Element atlasElement = atlas.dataAsset.FindElement(elementName);
			if (atlasElement != null)
			{
				element.size = atlasElement.size;
			}
			else
			{
				Debug.LogWarning("No element named \"" + elementName + "\" in " + atlas.dataAsset);
			}
		}

		spriteMesh.ApplyChanges();
	}
}
