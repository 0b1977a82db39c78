/*
 * Marks a spot where a pickup may appear and holds at most one pooled pickup at a time.
 * PrepareForUse chooses a type, either the fixed type field or a weighted random roll that checks
 * challenges, currency, game counters and powerup levels. It then borrows a matching pickup from
 * PickupPool and attaches it here. Step, run each frame, collects the pickup when the player car
 * is inside a box around this spot and otherwise moves it along the track curve. Finished hands
 * any held pickup back, so PrepareForUse, Step and Finished form one use cycle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PickupLocator : MyMonoBehaviour
{
    /// <summary>
    /// Raised only when a pool pickup was actually attached and its animations started; subscribers
    /// receive that pickup.
    /// </summary>
    public static Action<Pickup> onPickupSpawned;
    public bool notShuttle;
    public PickupType type;
    private Pickup _pickup;
    /// <summary>
    /// When true, PrepareForUse ignores type and rolls one with GetTypeToSpawn.
    /// </summary>
    public bool letGameDecideWhichType = true;


    public Pickup pickup
    {
        get
        {
            return _pickup;
        }
    }


    public ObstacleSubGroup obstacleSubGroup
    {
        get;
        private set;
    }


    public bool canMirror
    {
        get;
        private set;
    }


    protected override void Awake()
    {
        base.Awake();
        obstacleSubGroup = this.GetComponentAbove<ObstacleSubGroup>();
        // True when the object two levels up via parent.parent carries an ObstacleGroup or an
        // ObstacleSubGroup component.
        canMirror = this.parent.parent.GetComponent(typeof(ObstacleGroup)) != null || this.parent.parent.GetComponent(typeof(ObstacleSubGroup)) != null;
    }


    private void OnDrawGizmos()
    {
        // Draw Box

        Gizmos.matrix = Matrix4x4.identity;
        // With the matrix reset to identity, the one-unit white cube is drawn in world space at
        // the locator, whatever matrix earlier gizmo code left set.
        Gizmos.color = Color.white;
        Vector3 position = transform.position;
        Vector3 size = new Vector3(1f, 1f, 1f);
        Gizmos.DrawWireCube(position, size);
    }


    public void OnChunkSpawned(Chunk chunk)
    {
        // Do nothing since this is not a prefab, it's just an empty object
    }


    public void PrepareForUse()
    {
        // Determine whether we should spawn a new pickup
        bool spawn = false;

        PickupType typeToSpawn = PickupType.Unknown;

        if (letGameDecideWhichType)
        {
            typeToSpawn = GetTypeToSpawn();
        }
        else
        {
            typeToSpawn = type;
        }

        // StigHelmet and Cog always spawn. MysteryBox, Spanner and the four powerups spawn only if
        // no pickup of that type is attached anywhere, so at most one of each is on the track.
        // Unknown and any other type spawn nothing.
        switch (typeToSpawn)
        {
            case PickupType.StigHelmet:
                {
                    spawn = true;
                    break;
                }
            case PickupType.Cog:
                {
                    spawn = true;
                    break;
                }
            case PickupType.MysteryBox:
                {
                    spawn = PickupPool.instance.GetNumActivePickups(typeToSpawn) == 0;
                    break;
                }
            case PickupType.Spanner:
                {
                    spawn = PickupPool.instance.GetNumActivePickups(typeToSpawn) == 0;
                    break;
                }
            case PickupType.PowerupHoover:
            case PickupType.PowerupRobin:
            case PickupType.PowerupMultiplierTimes2:
            case PickupType.PowerupMegaNut:
                {
                    spawn = PickupPool.instance.GetNumActivePickups(typeToSpawn) == 0;
                    break;
                }
            case PickupType.Unknown:
                {
                    spawn = false;
                    break;
                }
            default:
                {
                    break;
                }
        }

        if (spawn)
        {
            // The pool returns null when every pickup of this type is in use; _pickup is then null
            // and Step does nothing.
            _pickup = PickupPool.instance.FindPickupAndAttach(typeToSpawn, theTransform);

            if (_pickup != null)
            {
                _pickup.anims.PlayAnimations();

                if (onPickupSpawned != null)
                {
                    onPickupSpawned(_pickup);
                }
            }
        }
    }


    public void Step(float deltaTime)
    {
        if (_pickup != null)
        {
            // Touched when this locator lies within 2 units of zero on z and 1.5 on x, and the
            // car's height minus the locator's is between -3 and 1. For example, a locator at
            // (0.5, 2, 1) with the car at y 1.5 gives -0.5, so the pickup is collected.
            bool collided = false;
            Vector3 pos = position;

            // Check whether this "point" collides with the player
            if (Mathf.Abs(pos.z) < 2f && Mathf.Abs(pos.x) < 1.5f)
            {
                Vector3 playerPos = PlayerCar.instance.position;
                float height = playerPos.y - pos.y;

                if (height < 1f && height > -3f)
                {
                    collided = true;
                }
            }

            if (collided)
            {
                _pickup.Collected();
                _pickup.anims.StopAnimations();
                PickupPool.instance.DetachPickupAndReturn(_pickup);
                _pickup = null;
            }
            else
            {
                // Placed at the world point CurveController computes from this locator's position,
                // so the pickup follows the curve each step.
                _pickup.position = CurveController.instance.CalcWorldPosition(this.position);
            }
        }
    }


    // Called when this locator is finished being used (e.g. chunk reset)
    public void Finished()
    {
        // Unlike the collision path in Step, this hands the pickup back without calling Collected.
        if (_pickup != null)
        {
            _pickup.anims.StopAnimations();
            PickupPool.instance.DetachPickupAndReturn(_pickup);
            _pickup = null;
        }
    }


    /// <summary>
    /// The first match wins: daily challenge gives Cog, weekly challenge gives StigHelmet, then the
    /// spanner, mystery box and powerup rolls follow, each with a fresh random value in [0,1].
    /// </summary>
    private PickupType GetTypeToSpawn()
    {
        if (DailyChallenge.instance.CanSpawnPickup())
        {
            return PickupType.Cog;
        }

        if (WeeklyChallenge.instance.CanSpawnPickup())
        {
            return PickupType.StigHelmet;
        }

        float spannerRealChance = 0.05f;
        float spannerProtoChance = 0.01f;

        // Spanner odds are 5% with no spanners held and 1% otherwise; a value of 0.03 yields a
        // spanner with 0 held but falls through with 2.
        float value = UnityEngine.Random.value;

        // Check whether we should spawn a spanner
        if (Currency.instance.spanners == 0 && value < spannerRealChance)
        {
            return PickupType.Spanner;
        }
        else if (Currency.instance.spanners > 0 && value < spannerProtoChance)
        {
            return PickupType.Spanner;
        }

        float mysteryChance = 0.01f;

        // Mystery box odds are 1% when mysteryBoxCount is 0, 0.5% when it is 1, and none at any
        // higher count.
        value = UnityEngine.Random.value;

        // Check whether we should spawn a myster box
        if (CurrentGame.instance.mysteryBoxCount == 0 && value < mysteryChance)
        {
            return PickupType.MysteryBox;
        }

        if (CurrentGame.instance.mysteryBoxCount == 1 && value < mysteryChance / 2f)
        {
            return PickupType.MysteryBox;
        }

        // General pickup spawning
        value = UnityEngine.Random.value;

        // Half of the remaining rolls give Unknown, which PrepareForUse treats as no pickup.
        if (value < 0.5f)
        {
            return PickupType.Unknown;
        }

        // Special case for tut 2
        if (ChunkManager.instance.speed == ChunkManager.SpeedSlow)
        {
            return PickupType.Unknown;
        }

        // Robin is left out when notShuttle is set, the shuttle is active, the speed is slow, or
        // CheckForT2 or CheckForStig is true. Otherwise Robin is listed twice, so it fills two
        // entries when unlocked.
        if (notShuttle || Shuttle.instance.isActive || ChunkManager.instance.speed == ChunkManager.SpeedSlow || ChunkManager.instance.CheckForT2() || ChunkManager.instance.CheckForStig())
        {
            return RandomPowerupPickup(PickupType.PowerupHoover, PickupType.PowerupMegaNut, PickupType.PowerupMultiplierTimes2);
        }
        else
        {
            return RandomPowerupPickup(PickupType.PowerupHoover, PickupType.PowerupMegaNut, PickupType.PowerupMultiplierTimes2, PickupType.PowerupRobin, PickupType.PowerupRobin);
        }
    }
    /// <summary>
    /// Shared by every locator and cleared at the start of each call, so no list is allocated per
    /// roll.
    /// </summary>
    static List<PickupType> _randomPowerupPickupTypes = new List<PickupType>(8);
    /// <summary>
    /// Keeps the listed types whose powerup has a level above zero, duplicates included. With none
    /// left it returns Unknown, with one it returns that one, and otherwise RandomElement picks
    /// from the list.
    /// </summary>
    private PickupType RandomPowerupPickup(params PickupType[] allowedPickupTypes)
    {
        _randomPowerupPickupTypes.Clear();

        PickupType EMPTY = PickupType.Unknown;

        PickupType result = EMPTY;
        int numNonNullPickupTypes = 0;

        for (int i = 0; i < allowedPickupTypes.Length; i++)
        {
            PickupType pickupType = allowedPickupTypes[i];
            PowerupType powerupType = PowerupType.Unknown;

            switch (pickupType)
            {
                case PickupType.PowerupHoover:
                    powerupType = PowerupType.Hoover;
                    break;
                case PickupType.PowerupMegaNut:
                    powerupType = PowerupType.MegaNut;
                    break;
                case PickupType.PowerupMultiplierTimes2:
                    powerupType = PowerupType.MultiplierTimes2;
                    break;
                case PickupType.PowerupRobin:
                    powerupType = PowerupType.RocketRobin;
                    break;
                default:
                    break;
            }

            if (powerupType != PowerupType.Unknown)
            {
                int powerupLevel = PowerupManager.instance.GetLevel(powerupType);

                if (powerupLevel > 0)
                {
                    _randomPowerupPickupTypes.Add(pickupType);
                    numNonNullPickupTypes++;
                }
            }
        }

        switch (numNonNullPickupTypes)
        {
            case 0:
                {
                    // return EMPTY
                    break;
                }
            case 1:
                {
                    // return the only powerup type list element
                    result = _randomPowerupPickupTypes[0];
                    break;
                }
            default:
                {
                    result = Toolbox.RandomHelper.RandomElement<PickupType>(_randomPowerupPickupTypes);
                    break;
                }
        }

        return result;
    }
}
