/*
 * Pause screen: the music and sfx toggles write to Settings when pressed, and Show and Refresh
 * copy Settings back into them. Show also picks the mission prize icon by set number.
 */
using UnityEngine;

public class PauseTab : UITab {

  // Static fields
  static PauseTab _instance;
  /// <summary>
  /// Set in Awake, so it is null until then; a later instance would replace it.
  /// </summary>
  public static PauseTab instance { get { return _instance; } }

  // Inspector-assigned fields
  public DualStateButton musicButton;
  public DualStateButton sfxButton;
  public SpriteMeshAtlasExt missionsPrizeSpecialFridgeIcon;
  public SpriteMeshAtlasExt missionsPrizeMultiplierIcon;

  /*
   * UITab
   */
  protected override void Awake () {
    base.Awake();
    _instance = this;
  }

  protected override void Start () {
    base.Start();
    // The handlers carry button state into Settings; Show and Refresh copy it the other way.
    musicButton.onPressed += () => { Settings.instance.musicOn = musicButton.state; };
    sfxButton.onPressed += () => { Settings.instance.sfxOn = sfxButton.state; };
  }

  public override void Show () {
    base.Show();
    musicButton.state = Settings.instance.musicOn;
    sfxButton.state = Settings.instance.sfxOn;
    missionsPrizeSpecialFridgeIcon.visible = Missions.instance.GetSetNumber() >= Missions.NumMissionSets;
    missionsPrizeMultiplierIcon.visible = !missionsPrizeSpecialFridgeIcon.visible;
  }

  public override void Refresh () {
    base.Refresh();
    // This is here just in case we change the value programmatically
    musicButton.state = Settings.instance.musicOn;
    sfxButton.state = Settings.instance.sfxOn;
  }

}
