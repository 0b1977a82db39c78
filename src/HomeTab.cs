/*
 * Runs the home screen: it wires the buttons and two full-screen touch boxes in Start, and lays
 * the screen out in Show according to whether the tutorial has been completed. A touch on either
 * box goes through BeginPlay, which acts only in the Idle state. From Idle it activates the
 * tutorial if needed, switches to Playing and moves to the HUD screen. Awake records the
 * tap-to-play prompt's position so that Show can put it back after moving it for the tutorial
 * layout.
 */
using UnityEngine;
using System.Collections;

public class HomeTab : UITab {

  // Inspector-assigned fields
  public Button bigButton;
  public Button settingsButton;
  public Button googlePlayButton;
  public Transform tapToPlayRoot;
  public SpriteMeshGlyphExt tapToPlay;
  public TouchBox touchBox1;
  public TouchBox touchBox2;
  public Button goToNewContentButton;

  // Private fields
  Vector3 _defaultTapToPlayRootLocalPos;

  /*
   * UITab
   */
  protected override void Awake () {
    base.Awake();
    // Read in Awake, before Show moves the prompt, so this holds the inspector layout that Show
    // restores once the tutorial is done.
    _defaultTapToPlayRootLocalPos = tapToPlayRoot.localPosition;
  }

  protected override void Start () {
    base.Start();
    bigButton.onTouchEnded += OnBigButton;
    settingsButton.onTouchEnded += OnSettingsButton;
    goToNewContentButton.onTouchEnded += OnGoToNewContentButton;
    // On Amazon builds the button is destroyed and the field set to null, so any later use of
    // googlePlayButton needs a null check.
    if (!AndroidUtils.isAmazonBuild) {
      googlePlayButton.onTouchEnded += OnGooglePlayButton;
    } else {
      Destroy(googlePlayButton.gameObject);
      googlePlayButton = null;
    }
    // Both boxes share one handler, and Show enables exactly one of them, so only one touch path
    // is live at a time.
    touchBox1.onTouchEnded += OnTouchEnded;
    touchBox2.onTouchEnded += OnTouchEnded;
  }

  public override void Show () {
    base.Show();
    goToNewContentButton.gameObject.SetActive(PersistentData.lifetime.completedTutorial && NewContent.instance.CanShowAlert());
    settingsButton.isVisible = PersistentData.lifetime.completedTutorial;
    touchBox2.enabled = PersistentData.lifetime.completedTutorial;
    // The two boxes always hold opposite enabled states: touchBox1 before the tutorial is
    // completed, touchBox2 after.
    touchBox1.enabled = !touchBox2.enabled;
    if (PersistentData.lifetime.completedTutorial) {
      tapToPlayRoot.localPosition = _defaultTapToPlayRootLocalPos;
    } else {
      // Before the tutorial is completed the prompt is centred horizontally at a fixed Y of -870.
      tapToPlayRoot.SetLocalPositionX(0);
      tapToPlayRoot.SetLocalPositionY(-870);
    }
    // Re-applies the stored car and driver selection each time the home screen appears.
    PlayerCarId tempCarId = PlayerCarHelper.GetSelectedCar();
    PlayerCarHelper.SwapCar(tempCarId);
    PlayerCarDriverId tempDriverId = PlayerCarHelper.GetSelectedDriver();
    PlayerCarHelper.SwapDriver(tempDriverId);
    StartCoroutine("TapToPlayCR");
  }

  /// <summary>
  /// Hides the tap-to-play prompt for 3 seconds, then shows it again; each Show restarts this
  /// delay.
  /// </summary>
  IEnumerator TapToPlayCR () {
    tapToPlay.gameObject.SetActive(false);
    yield return new WaitForSeconds(3);
    tapToPlay.gameObject.SetActive(true);
  }

  /*
   * Event handlers
   */
  void OnBigButton (Button button, MyTouch touch) {
    if (GameStateManager.state == GameState.Idle) {
    }
  }

  void OnSettingsButton (Button button, MyTouch touch) {
    UI.instance.Forward(UI.instance.settingsScreen);
  }

  void OnGooglePlayButton (Button button, MyTouch touch) {
    // Same build check as in Start.
    if (AndroidUtils.isAmazonBuild)
      return;
    GooglePlayHelper.ShowGooglePlayPopup();
  }

  void OnTouchBegan (TouchBox box, MyTouch touch) {
  }

  void OnTouchEnded (TouchBox box, MyTouch touch) {
    BeginPlay();
  }

  void BeginPlay () {
    // Touches outside Idle are ignored, so further taps after play has started don't change the
    // state again.
    if (GameStateManager.state == GameState.Idle) {
      if (!PersistentData.lifetime.completedTutorial) {
        // Activated before the state change, so the tutorial is already active when Playing
        // begins.
        Tutorial.instance.Activate();
      }
      GameStateManager.instance.ChangeState(GameState.Playing);
      UI.instance.Forward(UI.instance.hudScreen);
    }
  }

  void OnGoToNewContentButton (Button button, MyTouch touch) {
    NewContent.instance.GoToNewContent();
  }

}
