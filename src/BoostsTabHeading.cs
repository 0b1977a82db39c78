using UnityEngine;

/// <summary>
/// A category heading of the Boosts tab, showing the category's title.
/// </summary>
public class BoostsTabHeading : BoostsTabElement
{
	public SpriteMeshGlyphExt titleText;

	void Start()
	{
		UIHelper.SetText(titleText, Text.Get(shopDataCategory.title));
	}

	public override float GetHeight()
	{
		return 100;
	}
}
