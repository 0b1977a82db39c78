/*
 * Defines the pickup kinds and a collectable component. When collected, it shows the shared pickup
 * flash at its position and raises the static onCollected event for listeners.
 */
using System;

using UnityEngine;

public enum PickupType
{
  Unknown,
  Shield,
  SlowDown,
  MagicPad,
  GrowSmaller,
  GrowBigger,
  TokenEarnTwo,
  TokenEarnFive,
  Gold,
  Silver,
  Bronze,
  Nut,
  Key,
  Cog,
  StigHelmet,
  Spanner,
  MysteryBox,
  PowerupHoover,
  PowerupRobin,
  PowerupMultiplierTimes2,
  PowerupMegaNut
}

public class Pickup : MyMonoBehaviour
{
  public static Action<Pickup> onCollected;

  public PickupType type;
  public Pooled pooledComponent;

  public Anims anims
  {
    get;
    private set;
  }

  protected override void Awake()
  {
    base.Awake();
    // Runs after base.Awake; anims is null when no Anims component is attached.
    anims = GetComponent<Anims>();
  }

  public void Collected()
  {
    PickupFlash.instance.Trigger(position);

    if (null != onCollected)
    {
      onCollected(this);
    }
  }
}
