/*
 * Keeps, per imported FBX name, each mesh's original UVs and the vertices each submesh uses, and
 * rewrites those meshes' UVs into atlas coordinates. AddFbx records or replaces an FBX's meshes
 * and attaches an AtlasMesh pointing back here. Refresh converts one FBX by name, and OnEnable
 * converts all of them once an atlas is set. Mesh references are not serialized, so after a reload
 * refreshing skips meshes until AddFbx runs again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Asset to remap a mesh to a different atlas and hook the renderer to the atlas material.
// Saves masters UVs.
public class RemapUVsAsset : MyScriptableObject
{
    public AtlasAsset atlasAsset;
	/// <summary>
	/// Entries are looked up by name; AddFbx needs this list to exist.
	/// </summary>
	public List<Fbx> fbxs;

    [Serializable]
    public class SubMesh
    {
        public string baseTextureName;
        public int[] uvIndices;
    }

    [Serializable]
    public class ImportedMesh
    {
		public string name;
        public SubMesh[] subMeshes;
        public Vector2[] uvs;
		
        [NonSerialized]
		public Mesh mesh;	// Serialize the uvs insteadOfTheMesh.
    }

	[Serializable]
    public class Fbx
    {
		public string name;
		public List<ImportedMesh> importedMeshes;
    }

    override protected void OnEnable()
    {
        base.OnEnable();

		if (null == atlasAsset) {
			Debug.LogWarning("RemapUVsAsset " + name + " needs an Atlas Asset to be set on it before importing any FBXs.");
			return;
		}

		RefreshAll();
    }

    public void AddFbx(string name, MeshFilter[] meshFilters)
    {
		// An existing entry with the same name is reused and its mesh list replaced, so
		// reimporting one FBX never adds a second entry.
		Fbx fbx = fbxs.FirstOrDefault(f => f.name.CompareTo(name) == 0);
		if (fbx == null) {
			Debug.Log ("RemapUVsAsset.AddFbx: Adding new Fbx named " + name);
			fbx = new Fbx();
			fbx.name = name;
			fbxs.Add (fbx);
		} else {
			Debug.Log ("RemapUVsAsset.AddFbx: " + name + " already exists. Modifying");
		}
		
        fbx.importedMeshes = new List<ImportedMesh>(meshFilters.Length);
        foreach (var meshFilter in meshFilters) {
            var importedMesh = new ImportedMesh();
            importedMesh.name = meshFilter.name;
            importedMesh.mesh = meshFilter.sharedMesh;
            // Refresh always converts from this stored copy, so repeated refreshes never convert
            // UVs that were already converted.
            importedMesh.uvs = meshFilter.sharedMesh.uv.ToArray();

            MeshRenderer renderer = meshFilter.GetComponent<MeshRenderer>();
            int subMeshCount = meshFilter.sharedMesh.subMeshCount;
            importedMesh.subMeshes = new SubMesh[subMeshCount];
            for (int i = 0; i < subMeshCount; i++) {
                var subMesh = new SubMesh();
                // Submesh i pairs with material slot i, and that material's name is the key later
                // looked up in the atlas data.
                subMesh.baseTextureName = renderer.sharedMaterials[i].name;

                int vertexCount = importedMesh.mesh.vertexCount;
                // The vertex count is the same for every submesh, so this warning repeats once per
                // submesh of a large mesh.
                if (vertexCount > 300) {
                    string errorMsg = string.Format("Mesh \"{0}\" has {1} vertices", importedMesh.name, vertexCount);
                    Debug.LogWarning(errorMsg);
                }

                var indices = importedMesh.mesh.GetTriangles(i);
                // Triangle lists repeat shared vertices; Distinct keeps each index once, so
                // triangles 0,1,2,2,1,3 become 0,1,2,3.
                subMesh.uvIndices = indices.Distinct().ToArray();

                importedMesh.subMeshes[i] = subMesh;
            }

            fbx.importedMeshes.Add(importedMesh);

            // The added AtlasMesh swaps the renderer's materials for this asset's atlas material
            // when its Awake runs.
            var atlasMesh = meshFilter.gameObject.AddComponent<AtlasMesh>();
            atlasMesh.remapperAsset = this;
        }
    }
	
	public void Refresh(string fbxName)
	{
		Debug.Log ("RemapUVsAsset.Refresh: " + fbxName);
		
		Fbx fbx = fbxs.FirstOrDefault(f => f.name.CompareTo(fbxName) == 0);
		if (fbx == null) {
			Debug.LogWarning("Cannot find Fbx named " + fbxName);
			return;
		}
		
		Refresh(fbx);
	}
	
	void RefreshAll()
	{
		Debug.Log ("RemapUVsAsset.RefreshAll");
		
		if (fbxs != null)
		{
			foreach (Fbx fbx in fbxs)
			{
				Refresh(fbx);
			}
		}
	}
	
	void Refresh(Fbx fbx)
	{
    	// Checked again here because the public Refresh(string) reaches this method without
    	// passing through OnEnable's check.
    	if (null == atlasAsset) 
		{
        	Debug.LogWarning("RemapUVsAsset " + name + " has no Atlas Asset set. Skipping refresh.");
        	return;
    	}
	
		if (null == atlasAsset.dataAsset)
		{
			Debug.LogWarning("Atlas Asset set on " + name + " has no Data Asset. Skipping refresh.");
        	return;
		}

    	var dataAsset = atlasAsset.dataAsset;
		foreach (var importedMesh in fbx.importedMeshes) {
			if (importedMesh.mesh == null) continue;

			// A fresh array starts at zero, so any vertex not covered by a found element ends up
			// at UV (0,0).
			Vector2[] uvs = new Vector2[importedMesh.uvs.Length];

			for (int i = 0; i < importedMesh.subMeshes.Length; ++i) {
				var subMesh = importedMesh.subMeshes[i];
				var textureName = subMesh.baseTextureName;
				var element = dataAsset.FindElement(textureName);
				if (element != null) {
					for (int j = 0; j < subMesh.uvIndices.Length; ++j) {
						int index = subMesh.uvIndices[j];
						// A vertex used by two submeshes keeps the conversion of the later
						// submesh.
						uvs[index] = element.original.LocalUVToAtlasUV(importedMesh.uvs[index]);
					}
				} else {
					Debug.LogWarning("No element named \"" + textureName + "\" in " + dataAsset);
				}
			}

			// Writes to the shared Mesh itself, so every object using this mesh sees the new UVs.
			importedMesh.mesh.uv = uvs;
		}
	}
}
