/*
 * On Awake, also in the editor, replaces every material slot of this object's MeshRenderer with an
 * atlas material and turns shadows off. The atlas comes from remapperAsset or atlasMeshAsset, and
 * the import methods of those assets add this component and set one of the two fields.
 */
using UnityEngine;

// Currently applied only to Planets scene
// -> with a RemapUVsAsset (should be renamed) that links to AtlasAsset
// -> with an AtlasMeshAsset inited earlier in Awake that links to AtlasAsset
[ExecuteInEditMode]
public class AtlasMesh : MonoBehaviour
{
    public AtlasMeshAsset atlasMeshAsset; // Toolbox
    public RemapUVsAsset remapperAsset;

    void Awake()
    {
        // Code *erase* materials from meshes
        // change materials to Atlases with the right (SD or HD) textures
        // 1
        if (null != remapperAsset && null != remapperAsset.atlasAsset && null != remapperAsset.atlasAsset.material)
        {
			MeshRenderer mr = GetComponent<MeshRenderer>();
			// sharedMaterials hands back a copy of the array, so it is edited locally and assigned
			// back; changing only the returned array would leave the renderer untouched.
			var num = mr.sharedMaterials.Length;
			var materials = mr.sharedMaterials;
			for (int i = 0; i < num; ++i) materials[i] = remapperAsset.atlasAsset.material;
			mr.sharedMaterials = materials;
			mr.castShadows = false;
			mr.receiveShadows = false;
		}

        // 2
        // Legacy on Menus
        if (null != atlasMeshAsset && null != atlasMeshAsset.atlasAsset)
        {
            MeshRenderer mr = GetComponent<MeshRenderer>();
            var num = mr.sharedMaterials.Length;
            var materials = mr.sharedMaterials;
            for (int i = 0; i < num; ++i) materials[i] = atlasMeshAsset.atlasAsset.material;
            mr.sharedMaterials = materials;
            mr.castShadows = false;
            mr.receiveShadows = false;
        }
    }
}
