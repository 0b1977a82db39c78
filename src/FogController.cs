/*
 * Pushes fog settings into each loaded material whose shader is in the list. Awake shortens the
 * fog on devices flagged for a short draw distance, before Start gathers the matching materials
 * one frame later and applies the values once through Sync. OnDestroy switches fog off on the
 * gathered materials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FogController : MonoBehaviour
{
    #region inspector
    public Shader[] shaders = null;
    public float start = 120f;
    public float length = 50f;
    public Color color = new Color32(185, 231, 250, 255);
    public bool on = true;
    #endregion

    #region private

    private static FogController _instance;
    private List<Material> _materials;
    private int _numMaterials;

    #endregion

    #region properties

    public static FogController instance
    {
        get { return _instance; }
    }

    #endregion

    #region Monobehaviour

    private void Awake()
    {
        _instance = this;
        // With the defaults, start drops from 120 to 100 and length becomes 20, so the fog ends at
        // 120 instead of 170.
        if (DeviceSpecific.shortDrawDistance == true)
        {
            start = start - 20f;
            length = 20f;
        }
    }

    private void OnDestroy()
    {
        if (_materials != null)
        {
            // Reset material properties
            for (int i = 0; i < _materials.Count; i++)
            {
                Material m = _materials[i];
                m.SetFloat("_FogOn", 0f);
            }
        }
    }

    private IEnumerator Start()
    {
        yield return null;

        // Gather all materials that use a shader from self.shaders
        _materials = new List<Material>();
        Material[] materials = Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[];
        foreach (var m in materials)
        {
            if (shaders.Contains(m.shader) == true)
            {
                _materials.Add(m);
            }
        }

        Sync();

        yield return null;
    }

    #endregion

    #region private

    /// <summary>
    /// Fog end is derived as start + length, and the on flag is written as 1 or 0; changes to these
    /// fields after Start only reach the materials if Sync runs again.
    /// </summary>
    private void Sync()
    {
        if (_materials != null)
        {
            // Share the wealth..
            for (int i = 0; i < _materials.Count; i++)
            {
                Material m = _materials[i];
                m.SetFloat("_FogStart", start);
                m.SetFloat("_FogLength", length);
                m.SetFloat("_FogEnd", start + length);
                m.SetColor("_FogColor", color);
                m.SetFloat("_FogOn", (on == true) ? 1f : 0f);
            }
        }
    }

    #endregion
}
