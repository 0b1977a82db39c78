/*
 * Records, per mesh, the original UVs and the vertices each submesh uses, then rewrites those UVs
 * into atlas space. Init captures the data from MeshFilters and attaches AtlasMesh components
 * pointing back here. OnEnable runs Refresh, which looks each submesh's material name up in the
 * atlas data and converts its vertices' UVs. Mesh references are not serialized, so after a reload
 * Refresh skips every mesh until Init runs again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Asset to remap a mesh to a different atlas and hook the renderer to the atlas material.
public class AtlasMeshAsset : MyScriptableObject
{
    public AtlasAsset atlasAsset;
    public List<ImportedMesh> importedMeshes;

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
		[NonSerialized]
		public Mesh mesh;	// Serialize the uvs instead.
        public SubMesh[] subMeshes;
        public Vector2[] uvs;
    }

    override protected void OnEnable()
    {
        base.OnEnable();
        Refresh();
    }

    public void Init(MeshFilter[] meshFilters)
    {
        // Replaces any previously imported list, so calling Init again discards earlier entries.
        importedMeshes = new List<ImportedMesh>(meshFilters.Length);
        foreach (var meshFilter in meshFilters) {
            var importedMesh = new ImportedMesh();
            importedMesh.name = meshFilter.name;
            importedMesh.mesh = meshFilter.sharedMesh;
            // Refresh always converts from this stored copy, so refreshing twice never converts
            // UVs that were already converted.
            importedMesh.uvs = meshFilter.sharedMesh.uv.ToArray();

            MeshRenderer renderer = meshFilter.GetComponent<MeshRenderer>();
            int subMeshCount = meshFilter.sharedMesh.subMeshCount;
            importedMesh.subMeshes = new SubMesh[subMeshCount];
            for (int i = 0; i < subMeshCount; i++) {
                var subMesh = new SubMesh();
                // Submesh i is paired with material slot i, so the renderer needs at least
                // subMeshCount materials; the material's name is the key later looked up in the
                // atlas data.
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

            importedMeshes.Add(importedMesh);

            var atlasMesh = meshFilter.gameObject.AddComponent<AtlasMesh>();
            atlasMesh.atlasMeshAsset = this;
        }
    }

    public void Refresh()
    {
        if (null == atlasAsset) {
            Debug.LogWarning("No Atlas Asset on " + name);
            return;
        }

        var dataAsset = atlasAsset.dataAsset;

        foreach (var importedMesh in importedMeshes) {
            if (importedMesh.mesh == null) continue;

            // A fresh array starts at zero, so a vertex not listed by any submesh whose element is
            // found ends up at UV (0,0) rather than its original UV.
            Vector2[] uvs = new Vector2[importedMesh.uvs.Length];
            for (int i = 0; i < importedMesh.subMeshes.Length; ++i) {
                var subMesh = importedMesh.subMeshes[i];
                string textureName = subMesh.baseTextureName;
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

            importedMesh.mesh.uv = uvs;
        }
    }
}
