/*
 * Shows the missions summary after a run, with a small state machine on the Next button. Show
 * starts in Normal, or in ReadyForMissionSetAdvance when the current set is completed; skipping a
 * mission can also move it to ready. From Normal, Next goes to the score screen. From ready it
 * slides the box off, advances to the next set, repaints, and slides it back on, after which the
 * next tap goes to the score screen.
 */
using UnityEngine;
using System;
using Toolbox;

public class MissionSummaryTab : UITab {

  // Inspector-assigned fields
  public SpriteMeshAtlasExt specialFridgePrizeIcon;
  public SpriteMeshAtlasExt multiplierPrizeIcon;
  public SpriteMeshGlyphExt prizeText;
  public SpriteMeshGlyphExt missionSetText;
  public Button nextButton;
  public Transform mainBoxRoot;

  // Private fields
  MissionBoxGroup _missionBoxGroup;

  /// <summary>
  /// Order is Normal or ReadyForMissionSetAdvance, then MissionSetAdvanceInProgress, then
  /// DoneMissionSetAdvance; taps during the advance match no branch and the button is disabled.
  /// </summary>
  enum State {
    Normal,
    ReadyForMissionSetAdvance,
    MissionSetAdvanceInProgress,
    DoneMissionSetAdvance,
  }
  State _state;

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
    nextButton.onTouchEnded += OnNextButton;
  }

  public override void Show () {
    base.Show();
    if (Missions.instance.IsMissionSetCompleted()) {
      _state = State.ReadyForMissionSetAdvance;
    } else {
      _state = State.Normal;
    }
    Paint();
  }

  public override void Refresh () {
    base.Refresh();
    Paint();
  }

  /*
   * Event handlers
   */
  void OnSkipMission (int index) {
    MissionsHelper.SkipMission(index, () => {
      if (Missions.instance.IsMissionSetCompleted()) {
        // Only the state changes here; Refresh repaints and the advance waits for a Next tap.
        _state = State.ReadyForMissionSetAdvance;
      }
      Refresh();
    });
  }

  void OnNextButton (Button button, MyTouch touch) {
    if (_state == State.Normal) {
      UI.instance.Forward(UI.instance.scoreScreen);
    } else if (_state == State.ReadyForMissionSetAdvance) {
      // Disabled for the whole off-slide, advance and on-slide, and enabled again only when the
      // on-slide completes.
      button.isDisabled = true;
      _state = State.MissionSetAdvanceInProgress;
      SlideMainBox(SlideType.OffScreen, () => {
        Missions.instance.GoToNextMissionSet();
        Refresh();
        SlideMainBox(SlideType.OnScreen, () => {
          _state = State.DoneMissionSetAdvance;
          button.isDisabled = false;
        });
      });
    } else if (_state == State.DoneMissionSetAdvance) {
      UI.instance.Forward(UI.instance.scoreScreen);
    }
  }

  /*
   * Private
   */
  void Paint () {
    // The special fridge prize shows once the set number reaches NumMissionSets; below that the
    // multiplier +1 prize shows.
    specialFridgePrizeIcon.visible = Missions.instance.GetSetNumber() >= Missions.NumMissionSets;
    multiplierPrizeIcon.visible = !specialFridgePrizeIcon.visible;
    if (multiplierPrizeIcon.visible) {
      UIHelper.SetText(prizeText, Text.Get("multiplier_plus1"));
    } else {
      UIHelper.SetText(prizeText, Text.Get("special_fridge"));
    }
    var setNumber = Missions.instance.GetSetNumber();
    UIHelper.SetText(missionSetText, Text.Get("set", setNumber));
  }

  enum SlideType {
    OnScreen,
    OffScreen,
  }
  void SlideMainBox (SlideType slideType, Action onDone = null) {
    Coroutines.surrogate.StartCoroutine(Coroutines.RepeatActionForDurationThenDoAction(0.3f, t => {
      // On screen X goes from -1600 to 0, off screen from 0 to -1600, over 0.3 s.
      var x = -1600f * ((slideType == SlideType.OnScreen) ? (1f - t) : t);
      mainBoxRoot.SetLocalPositionX(x);
    }, () => {
      if (onDone != null) {
        onDone();
      }
    }));
  }

}
