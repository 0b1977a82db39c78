/*
 * At startup gives each listed atlas material either its SD or its HD texture, chosen by
 * HdOrSd.isSd. Start then drops its own texture references and destroys its GameObject, so this
 * component only lives for the first frame.
 */
using UnityEngine;
using System.Linq;

// Call from prefab MessageSystem
// AtlasTextureSwitcher.cs exist only to dismantle it after assigning textures (SD or HD) to materials
// It requires atlases to be saved as Resources assets
// All atlases assets that contains SD and HD textures forld, needs to be assigned to this
// The script is called automatically by prefab MessageSystem at the beginning of the build
public class AtlasTextureSwitcher : MonoBehaviour
{
	static AtlasTextureSwitcher _instance;
	public static AtlasTextureSwitcher instance { get { return _instance; } }

    public Setting[] settings;

    void Awake()
    {
        _instance = this;

		// Null entries are removed so both loops skip them; every remaining entry still needs an
		// atlasAsset with a material.
		settings = settings.Where(s => null != s).ToArray();
		foreach (Setting setting in settings) {
			if (HdOrSd.isSd) {
				setting.atlasAsset.material.mainTexture = setting.sd;
			} else {
				setting.atlasAsset.material.mainTexture = setting.hd;
			}
		}
    }

    void Start()
    {
        foreach (Setting setting in settings) {
			// After this, only the material refers to the chosen texture.
			setting.sd = null;
			setting.hd = null;
		}
        Destroy(gameObject);
    }

    [System.Serializable]
    public class Setting
    {
        [HideInInspector]
        public string name;
        public AtlasAsset atlasAsset;
        public Texture2D sd;
        public Texture2D hd;
	}
}
