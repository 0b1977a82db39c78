/*
 * One leaderboard row: name, score, background and profile picture, shown and hidden together
 * through the visible property.
 */
using UnityEngine;

public class MateScore : MyMonoBehaviour {
    [SerializeField] public SpriteMeshGlyphExt nameText;
    [SerializeField] public SpriteMeshGlyphExt scoreText;
    [SerializeField] public SpriteMeshAtlasExt scoreBG;
    [SerializeField] public SpriteMesh pic;
    [SerializeField] public SpriteMesh picBG;

    public bool visible {
        get {
            return nameText.visible;
        }

        set {
            // The getter reads only nameText, so the other parts change only when nameText's state
            // differs from the requested value.
            if (value != visible) {
                nameText.visible = value;
                scoreText.visible = value;
                scoreBG.visible = value;
                pic.meshRenderer.enabled = value;
            }
        }
    }

    protected override void Awake() {
        base.Awake();

        // Gives this row its own material copy, so MateList can set a different texture per row;
        // picBG is disabled here.
        Material replacement = Instantiate(pic.meshRenderer.material) as Material;
        pic.meshRenderer.material = replacement;
        picBG.meshRenderer.enabled = false;
    }

    void Paint() {
    }

    void UITab_Message_Show() {
        Paint();
    }

    void UITab_Message_Refresh() {
        Paint();
    }
}
