/*
 * Draws the progress bar for the mission at index, repainting when the tab is shown or refreshed.
 */
using UnityEngine;

public class MissionBar : MyMonoBehaviour {
    [SerializeField] public int index;
    [SerializeField] public SpriteMeshAtlasExt back;
    [SerializeField] public SpriteMeshAtlasExt bar;
    [SerializeField] public SpriteMeshGlyphExt label;

    protected override void Awake() {
        base.Awake();
    }

    void Paint() {
        int percentageAsInt = Missions.instance.GetPercentageCompleteAsInt(index);

        // At 0% the back, bar and label are all hidden rather than drawn empty.
        if (percentageAsInt == 0) {
            back.visible = false;
            bar.visible = false;
            label.visible = false;
        } else {
            back.visible = true;
            bar.visible = true;
            label.visible = true;

            // The percentage becomes an x scale, for example 40 gives 0.4 and 100 gives full
            // width.
            float barLength = percentageAsInt / 100.0f;

            bar.transform.SetLocalScaleX(barLength);
            label.SetText(Toolbox.Text.Get("percentage_complete", percentageAsInt));
        }
    }

    void UITab_Message_Show() {
        Paint();
    }

    void UITab_Message_Refresh() {
        Paint();
    }
}
