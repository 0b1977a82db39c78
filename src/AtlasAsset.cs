/*
 * Pairs a TexturePacker data asset with the material that renders its atlas, so other assets reach
 * both through one reference.
 */
using UnityEngine;

// Asset to hold a reference to an atlas asset (widget image and data file) and the corresponding atlas material
public class AtlasAsset : MyScriptableObject
{
    public TexturePackerDataAsset dataAsset;
    public Material material;

	override protected void OnEnable ()
	{
        base.OnEnable();
	}
}
