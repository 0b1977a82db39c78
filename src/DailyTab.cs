/*
 * A tab with no behaviour of its own; each override only calls the UITab base.
 */
using UnityEngine;

public class DailyTab : UITab
{
  //--------------------------------------------------------------------------------
  // OVERRIDES / EVENTS

  protected override void Awake()
  {
    base.Awake();
  }

  protected override void Start()
  {
    base.Start();
  }

  public override void Show()
  {
    base.Show();
  }
}
