/*
 * Shows the current mission set with the prize for completing it, repainting on Show and on
 * Refresh. Paint picks the special fridge prize once the set number reaches NumMissionSets and the
 * multiplier +1 prize before that. Skipping a mission through the box group repaints once the skip
 * has finished.
 */
using UnityEngine;

public class MissionsTab : UITab {

  // Inspector-assigned fields
  public SpriteMeshAtlasExt specialFridgePrizeIcon;
  public SpriteMeshAtlasExt multiplierPrizeIcon;
  public SpriteMeshGlyphExt prizeText;
  public SpriteMeshGlyphExt missionSetText;
  public Button aboutMultiplierButton;

  // Private fields
  MissionBoxGroup _missionBoxGroup;

  /*
   * UITab
   */
  protected override void Awake () {
    base.Awake();
    _missionBoxGroup = GetComponentInChildren<MissionBoxGroup>();
  }

  protected override void Start () {
    base.Start();
    _missionBoxGroup.onSkipMission += OnSkipMission;
    aboutMultiplierButton.onTouchEnded += OnAboutMultiplierButton;
  }

  public override void Show () {
    base.Show();
    Paint();
  }

  public override void Refresh () {
    base.Refresh();
    Paint();
  }

  /*
   * Event handlers
   */
  void OnAboutMultiplierButton (Button button, MyTouch touch) {
    UIHelper.SetText(Popup.instance.titleText, Text.Get("score_multiplier"));
    UIHelper.SetText(Popup.instance.mainText, Text.Get("score_multiplier_desc"));
    // One-button popup with no result callback.
    Popup.instance.Show(PopupButtonConfig.OneButton, null);
  }

  void OnSkipMission (int index) {
    MissionsHelper.SkipMission(index, () => {
      // Repaints only after the skip's completion callback, so the new mission is shown.
      Refresh();
    });
  }

  /*
   * Private
   */
  void Paint () {
    specialFridgePrizeIcon.visible = Missions.instance.GetSetNumber() >= Missions.NumMissionSets;
    multiplierPrizeIcon.visible = !specialFridgePrizeIcon.visible;
    if (multiplierPrizeIcon.visible) {
      UIHelper.SetText(prizeText, Text.Get("multiplier_plus1"));
    } else {
      UIHelper.SetText(prizeText, Text.Get("special_fridge"));
    }
    // The multiplier help button is hidden when the special fridge prize is shown.
    aboutMultiplierButton.isVisible = multiplierPrizeIcon.visible;
    var setNumber = Missions.instance.GetSetNumber();
    UIHelper.SetText(missionSetText, Text.Get("set", setNumber));
  }

}
