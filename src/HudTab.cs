/*
 * Runs the in-game HUD. It subscribes to static game events in Start and removes them all in
 * OnDestroy. From the Seconds metric it drives the start-of-run button animations and a
 * time-limited +5 multiplier offer. From the Points metric it drives a panel showing the next
 * score-table score above the player's points, sliding it off and bringing in the next one as each
 * is passed. It also runs the save-me fade sequence, the 3-2-1 resume countdown and timed
 * messages. Shield and +5 taps are passed on through the static onShieldActivated and
 * onPlus5Activated delegates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Toolbox;

public class HudTab : UITab {

  // Public static delegates
  public static Action onShieldActivated;
  /// <summary>
  /// Raised after one MultiplierPlus5 boost has been taken from the count.
  /// </summary>
  public static Action onPlus5Activated;

  // Inspector-assigned fields
  public SpriteMeshGlyphExt message;
  /// <summary>
  /// Looked up in Start as the first child of message, and kept matching message's text and
  /// visibility.
  /// </summary>
  SpriteMeshGlyphExt _messageDropShadow;
  public Button pauseButton;
  public Animation buttonSet1;
  public Animation buttonSet2;
  public SpriteMeshAtlasExt shieldKeyA;
  public Button shieldButton;
  public SpriteMeshGlyphExt shieldText;
  public SpriteMeshAtlasExt multiplierPlus5KeyA;
  public Button multiplierPlus5Button;
  public SpriteMeshGlyphExt multiplierPlus5Text;
  public Button headstartButton;
  public SpriteMeshGlyphExt headstartText;
  public GameObject resumingRoot;
  public SpriteMeshGlyphExt resumingTimeText;
  public SpriteMeshGlyphExt resumingDropShadowTimeText;
  public SpriteMesh fullscreenSprite;
  public GameObject boostTimersRoot;

  // Mate score
  public SpriteMeshGlyphExt mateScoreText;
  public SpriteMesh mateScorePic;
  public Texture2D defaultMateScorePicTexture;
  public Transform mateScoreRoot;

  // Private fields
  bool _showPlus5 = false;
  /// <summary>
  /// The mate panel's local X when hidden; 0 is its shown position.
  /// </summary>
  static readonly float MateScoreOffScreenX = 300;
  /// <summary>
  /// Exact float comparisons, so both properties are false while a slide is part way.
  /// </summary>
  bool mateScoreRootIsOnScreen { get { return mateScoreRoot.localPosition.x == 0.0f; } }
  bool mateScoreRootIsOffScreen { get { return mateScoreRoot.localPosition.x == MateScoreOffScreenX; } }
  /// <summary>
  /// -1 when no table entry beats the current points; RefreshMateScore and the Points check then do
  /// nothing.
  /// </summary>
  int _mateScore = 0;
  string _mateSocialId = string.Empty;
  bool _isMateScoreSlidingOn = false;
  bool _isMateScoreSlidingOff = false;
  /// <summary>
  /// True while either slide runs, which stops Points changes from starting overlapping slides.
  /// </summary>
  bool _isMateScoreSliding { get { return _isMateScoreSlidingOn || _isMateScoreSlidingOff; } }

  /*
   * UITab
   */
  protected override void Awake () {
    base.Awake();
  }

  protected override void Start () {
    base.Start();
    // Mate score picture clone
    var clonedMaterial = Instantiate(mateScorePic.meshRenderer.material) as Material;
    mateScorePic.meshRenderer.material = clonedMaterial;
    mateScorePic.meshRenderer.material.mainTexture = defaultMateScorePicTexture;

    shieldKeyA.visible = false;
    multiplierPlus5KeyA.visible = false;
    pauseButton.onTouchEnded += OnPauseButton;
    shieldButton.onTouchEnded += OnShieldButton;
    multiplierPlus5Button.onTouchEnded += OnPlus5Button;
    // Assumes message has a SpriteMeshGlyphExt on its first child.
    _messageDropShadow = message.transform.GetChild(0).GetComponent<SpriteMeshGlyphExt>();

    // Register static event handlers
    GameStateManager.onGameStateTransition += OnGameStateTransition;
    CurrentGame.onMetricChanged += OnMetricChanged;
    Shield.onStateChanged += OnShieldStateChanged;
    ScoreTable.onTableUpdated += OnScoreTableUpdated;
    ProfilePictureCache.onCached += OnProfilePictureCached;
    // These static events are subscribed on Start and removed in OnDestroy.
    ChunkManager.onPlayerCarDidEnterChunk += onPlayerCarDidEnterChunk;
  }

  void OnDestroy() {
    GameStateManager.onGameStateTransition -= OnGameStateTransition;
    CurrentGame.onMetricChanged -= OnMetricChanged;
    Shield.onStateChanged -= OnShieldStateChanged;
    ScoreTable.onTableUpdated -= OnScoreTableUpdated;
    ProfilePictureCache.onCached -= OnProfilePictureCached;
    ChunkManager.onPlayerCarDidEnterChunk -= onPlayerCarDidEnterChunk;
  }

  public override void Show () {
    base.Show();
    message.visible = false;
    _messageDropShadow.visible = message.visible;
    fullscreenSprite.gameObject.SetActive(false);
    resumingRoot.SetActive(false);
    UpdateShieldButton();
    // Brings the +5 button back in line with _showPlus5 when the HUD is shown again, for example
    // after pausing.
    multiplierPlus5Button.gameObject.SetActive(_showPlus5);
    headstartButton.gameObject.SetActive(false);

    // In Resuming the 3-2-1 countdown runs and ends by switching to Playing.
    if (GameStateManager.state == GameState.Resuming) {
      StartCoroutine("ResumeCR");
    }
  }

  /*
   * Event handlers
   */
  void UpdateShieldButton () {
    if (Shield.instance.isReady) {
      shieldButton.gameObject.SetActive(true);
      // Visible only while the shield is ready, showing its count.
      UIHelper.SetText(shieldText, Shield.instance.GetCount());
    } else {
      shieldButton.gameObject.SetActive(false);
    }
  }

  void OnPauseButton (Button button, MyTouch touch) {
    if (GameStateManager.state == GameState.Playing) {
      GameStateManager.instance.ChangeState(GameState.Paused);
      UI.instance.Forward(UI.instance.pauseScreen);
    }
  }

  void OnShieldButton (Button button, MyTouch touch) {
    if (GameStateManager.state != GameState.Playing)
      return;
    if (onShieldActivated != null)
      onShieldActivated();
  }

  void OnPlus5Button (Button button, MyTouch touch) {
    // Cleared before the count is reduced so a later Show or second-5 tick won't bring the button
    // back.
    _showPlus5 = false;
    multiplierPlus5Button.gameObject.SetActive(false);
    BoostsManager.instance.DecreaseCount(BoostType.MultiplierPlus5, 1);
    if (onPlus5Activated != null)
      onPlus5Activated();
  }

  void OnGameStateTransition (GameStateTransition transition) {
    switch (transition) {
      case GameStateTransition.Idle_To_Playing:
        // At the start of each run the slide flags are reset and the panel parked at X 300; it
        // slides on only if some entry beats the current points.
        _showPlus5 = false;
        _isMateScoreSlidingOn = false;
        _isMateScoreSlidingOff = false;
        mateScoreRoot.SetLocalPositionX(MateScoreOffScreenX);
        if (FindNextMateScore()) {
          RefreshMateScore();
          SlideMateScoreOnScreen();
        }
        break;
      case GameStateTransition.Playing_To_SaveMe:
        StartCoroutine("SaveMeCR");
        break;
      case GameStateTransition.SaveMe_To_Resurrecting:
        break;
      case GameStateTransition.Resurrecting_To_Playing:
        break;
      case GameStateTransition.Playing_To_RestartingTutorial:
        // Covers the screen fully; RestartingTutorial_To_Playing then fades alpha from 1 to 0 over
        // 1 second and hides the sprite.
        fullscreenSprite.SetAlpha(1);
        fullscreenSprite.gameObject.SetActive(true);
        break;
      case GameStateTransition.RestartingTutorial_To_Playing:
        StartCoroutine(Coroutines.RepeatActionForDurationThenDoAction(1.0f, delta => {
          fullscreenSprite.SetAlpha(1 - delta);
        }, () => {
          fullscreenSprite.gameObject.SetActive(false);
        }));
        break;
      case GameStateTransition.Ended_To_Idle:
        // Resets both button sets and samples frame 0 of the slide-on clip so the next run begins
        // from the same pose.
        buttonSet1.animation.Reset();
        buttonSet1.animation.Sample("HudButtonSetSlideOn", 0);
        buttonSet2.animation.Reset();
        buttonSet2.animation.Sample("HudButtonSetSlideOn", 0);
        break;
    }
  }

  void OnMetricChanged (CurrentGameMetric metric, int fromValue, int toValue, object context = null) {
    switch (metric) {
      case CurrentGameMetric.Seconds:
        // No countdown button animations or +5 offer during the tutorial.
        if (Tutorial.instance.isActive)
          break;
        // The +5 offer is open from second 1 to second 5: at 1 it shows if any are owned and
        // buttonSet1 slides on; at 4 buttonSet1 slides off; at 5 an unused offer is withdrawn and
        // buttonSet2 slides on.
        if (toValue == 1) { // Flash GET READY!
          int countPlus5 = BoostsManager.instance.GetCount(BoostType.MultiplierPlus5);
          _showPlus5 = countPlus5 > 0;
          if (_showPlus5) {
            multiplierPlus5Button.gameObject.SetActive(true);
            UIHelper.SetText(multiplierPlus5Text, countPlus5);
          }
          buttonSet1.animation.Play("HudButtonSetSlideOn");
        } else if (toValue == 4) { // Flash 3, 2, 1
          buttonSet1.animation.Play("HudButtonSetSlideOff");
        } else if (toValue == 5) { // Flash GO!
          if (_showPlus5) {
            _showPlus5 = false;
            multiplierPlus5Button.gameObject.SetActive(false);
          }
          buttonSet2.animation.Play("HudButtonSetSlideOn");
        }
        break;
      case CurrentGameMetric.Points:
        // Scoring really high results in beating friends quickly
        if (fromValue > 1 && _mateScore >= 0 && toValue > _mateScore && !_isMateScoreSliding) {
          if (FindNextMateScore()) { // Bring in the next on
            SlideMateScoreOffScreen(() => {
              if (FindNextMateScore()) {
                RefreshMateScore();
                SfxController.instance.PlayOneShot(AudioClipId.BeatFriendScore);
                SlideMateScoreOnScreen();
              }
            });
          } else {
            SlideMateScoreOffScreen();
          }
        }
        break;
    }
  }

  void onPlayerCarDidEnterChunk (Chunk chunk, Chunk previousChunk) {
    if (chunk.type == ChunkType.StigEasy && Stig.instance.CanShowStigMessage()) {
      // Shows the text for 2 seconds when entering a StigEasy chunk and Stig allows the message.
      StartCoroutine(MessageCR(Text.Get("avoid_the_stig"), 2));
    }
  }

  IEnumerator MessageCR (string text, float duration) {
    UIHelper.SetText(message, text);
    UIHelper.SetText(_messageDropShadow, text);
    message.visible = true;
    _messageDropShadow.visible = message.visible;
    yield return new WaitForSeconds(duration);
    message.visible = false;
    _messageDropShadow.visible = message.visible;
  }

  /// <summary>
  /// After 0.125 s the screen is covered, and 0.5 s later obstacles, nuts and pickups between -100
  /// and 100 are removed. One frame later the lane, player car, camera and Stig car are reset and a
  /// Stig animation picked by lane plays. One frame after that the cover fades over 0.5 s, and 0.5
  /// s later the save-me box is shown.
  /// </summary>
  IEnumerator SaveMeCR () {
    yield return new WaitForSeconds(0.125f);
    fullscreenSprite.SetAlpha(1);
    fullscreenSprite.gameObject.SetActive(true);
    yield return new WaitForSeconds(0.5f);
    // Reset lanes
    ChunkManager.instance.RemoveObstaclesNutsPickups(-100, 100);
    yield return null;
    ChunkManager.instance.ResetToNearestLane();
    PlayerCar.instance.SendMessage("DoReset");
    GameCamera.instance.SendMessage("DoReset", true);
    StigCar.instance.carGfx.DoReset();
    StigCar.instance.carGfx.chassisAnimation.Play("ChassisRock");
    StigCar.instance.carGfx.helmetAnimation.Play("HelmetRock");
    // Place stig based on lane
    if (ChunkManager.instance.isInCentreLane) {
      // In the centre lane one of two animations is chosen at random.
      var animName = RandomHelper.RandomValue("StigSaveMe_PC1", "StigSaveMe_PC2");
      StigAnims.instance.theAnimation.Play(animName);
    } else if (ChunkManager.instance.isInLeftLane) {
      StigAnims.instance.theAnimation.Play("StigSaveMe_PL");
    } else if (ChunkManager.instance.isInRightLane) {
      StigAnims.instance.theAnimation.Play("StigSaveMe_PR");
    }
    yield return null;
    // Waits for the fade to finish before the sprite is hidden.
    yield return StartCoroutine(Coroutines.RepeatActionForDuration(0.5f, alpha => {
      fullscreenSprite.SetAlpha(1 - alpha);
    }));
    fullscreenSprite.gameObject.SetActive(false);
    yield return new WaitForSeconds(0.5f);
    SaveMeBox.instance.Show();
  }

  void OnShieldStateChanged () {
    UpdateShieldButton();
  }

  void OnScoreTableUpdated () {
  }

  void OnProfilePictureCached (bool success, ProfilePictureCache.CachedPicture cachedPicture) {
    // Refreshes only when the picture that arrived belongs to the current mate; an empty id never
    // matches.
    if (success && _mateSocialId.Length > 0 && cachedPicture.playerId == _mateSocialId) {
      RefreshMateScore();
    }
  }

  void RefreshMateScore () {
    if (_mateScore < 0)
      return;
    ProfilePictureCache.CachedPicture cachedPicture = null;
    if (_mateSocialId.Length > 0) {
      cachedPicture = ProfilePictureCache.instance.FindCachedPicture(_mateSocialId);
    }
    // Uses the default texture until the mate's picture is cached; OnProfilePictureCached
    // refreshes again when it arrives.
    if (cachedPicture == null) {
      mateScorePic.meshRenderer.material.mainTexture = defaultMateScorePicTexture;
    } else {
      mateScorePic.meshRenderer.material.mainTexture = cachedPicture.texture;
    }
    UIHelper.SetText(mateScoreText, _mateScore);
  }

  /// <summary>
  /// Scans the table from the last index towards the first and stops at the first entry whose score
  /// is strictly greater than the current points. Example: scores [900, 600, 300] and 450 points
  /// checks 300, then takes 600. With no match _mateScore stays -1 and the id stays empty.
  /// </summary>
  bool FindNextMateScore () {
    bool hasNext = false;
    _mateScore = -1;
    _mateSocialId = string.Empty;
    var entryList = ScoreTable.instance.tableEntryList;
    var entryCount = entryList.Count;
    for (int i = entryCount - 1; i >= 0; i--) {
      var entry = entryList[i];
      if (entry.score > CurrentGame.instance.points) {
        hasNext = true;
        _mateScore = entry.score;
        _mateSocialId = entry.socialId;
        break;
      }
    }

    return hasNext;
  }

  void SlideMateScoreOnScreen (Action onDone = null) {
    _isMateScoreSlidingOn = true;
    // Run on Coroutines.surrogate rather than this component; X goes from 300 to 0 over 0.25 s.
    // The flag clears and onDone runs only when t is exactly 1.
    Coroutines.surrogate.StartCoroutine(Coroutines.RepeatActionForDuration(0.25f, t => {
      mateScoreRoot.SetLocalPositionX(MateScoreOffScreenX * (1f - t));
      if (t == 1) {
        _isMateScoreSlidingOn = false;
        if (onDone != null)
          onDone();
      }
    }));
  }

  void SlideMateScoreOffScreen (Action onDone = null) {
    _isMateScoreSlidingOff = true;
    Coroutines.surrogate.StartCoroutine(Coroutines.RepeatActionForDuration(0.25f, t => {
      // Mirror of the slide on: X goes from 0 to 300 over 0.25 s.
      mateScoreRoot.SetLocalPositionX(MateScoreOffScreenX * t);
      if (t == 1) {
        _isMateScoreSlidingOff = false;
        if (onDone != null)
          onDone();
      }
    }));
  }

  /*
   * Coroutines
   */
  IEnumerator ResumeCR () {
    resumingRoot.SetActive(true);
    var count = 3;
    while (count > 0) {
      var s = count.ToString();
      UIHelper.SetText(resumingTimeText, s);
      UIHelper.SetText(resumingDropShadowTimeText, s);
      SfxController.instance.PlayOneShot(AudioClipId.Resume321);
      // Each number is held for 1 second timed with MyTime.DeltaTime, and a sound plays on each of
      // 3, 2 and 1.
      yield return StartCoroutine(Coroutines.WaitForSeconds(1.0f, MyTime.DeltaTime));
      count--;
    }
    SfxController.instance.PlayOneShot(AudioClipId.ResumeGo);
    resumingRoot.SetActive(false);
    GameStateManager.instance.ChangeState(GameState.Playing);
  }

}
