/*
 * Paints one mission entry from Missions.instance.missionSet at index. It switches between the
 * complete and incomplete box and label and shows the progress percentage. Outside the pause
 * screen it also shows a skip button with its nut cost. A skip press goes out through the static
 * onSkipButton event with this box, which MissionBoxGroup filters to its own boxes.
 */
using System;
using UnityEngine;
using Text = Toolbox.Text;

public class MissionBox : MyMonoBehaviour {
    public static Action<MissionBox> onGotoButton;
    public static Action<MissionBox> onSkipButton;
    [SerializeField] public int index;
    [SerializeField] public UI.Id whereUsed;
    [SerializeField] public SpriteMeshAtlasExt incompleteBox;
    [SerializeField] public SpriteMeshGlyphExt incompleteLabel;
    [SerializeField] public SpriteMeshGlyphExt incompletePercentageLabel;
    [SerializeField] public SpriteMeshAtlasExt completeBox;
    [SerializeField] public SpriteMeshGlyphExt completeLabel;
    [SerializeField] public Button skipButton;
    [SerializeField] public SpriteMeshAtlasExt tick;
    [SerializeField] public SpriteMeshAtlasExt nut;
    [SerializeField] public SpriteMeshAtlasExt spanner;
    [SerializeField] public SpriteMeshGlyphExt costLabel;

    protected override void Awake() {
        base.Awake();
    }

    void Start() {
        // The lambda passes this, so listeners can tell which box was pressed.
        skipButton.onTouchEnded += (button, touch) => { if (onSkipButton != null) { onSkipButton(this); } };
    }

    void Paint() {
        MissionSet set = Missions.instance.missionSet;
        // index must be within set.missions.
        MissionSet.Mission mission = set.missions[index];

        // The appropriate boxes.
        completeBox.visible = mission.completed;
        // Each label follows its box, so only the complete or the incomplete set shows.
        completeLabel.visible = completeBox.visible;

        incompleteBox.visible = !mission.completed;
        incompleteLabel.visible = incompleteBox.visible;
        incompletePercentageLabel.visible = incompleteBox.visible;

        // The description.
        string description = Missions.instance.GetFormattedDescription(index);

        if (mission.completed) {
            completeLabel.SetText(description);

        } else {
            incompleteLabel.SetText(description);

            // Work out the percentage complete string.
            int percentageCompleteAsInt = Missions.instance.GetPercentageCompleteAsInt(index);
            // A zero percentage hides the label, as MissionBar does.
            if (percentageCompleteAsInt == 0) {
                incompletePercentageLabel.visible = false;
            } else {
                incompletePercentageLabel.visible = true;
                string percentageComplete = Text.Get("percentage_complete", percentageCompleteAsInt);
                incompletePercentageLabel.SetText(percentageComplete);
            }
        }
        // The skip button.
        if (whereUsed == UI.Id.Pause) {
            // On the pause screen only the skip button is turned off; nut, spanner and cost keep
            // whatever visibility they already had.
            skipButton.gameObject.SetActive(false);
        } else {
            skipButton.gameObject.SetActive(!mission.completed);
            nut.visible = !mission.completed;
            // The skip cost is shown with the nut icon; the spanner icon is always hidden in this
            // branch.
            spanner.visible = false;
            costLabel.visible = !mission.completed;
            if (costLabel.visible) {
                // description is reused for the cost text; the mission description was already set
                // above.
                description = mission.skipCost.ToString();
                costLabel.SetText(description);
            }
        }

        // the completion tick.
        tick.visible = mission.completed;
    }

    void UITab_Message_Show() {
        Paint();
    }

    void UITab_Message_Refresh() {
        Paint();
    }
}
