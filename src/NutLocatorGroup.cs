/*
 * Holds the locator transforms where nuts may appear on a chunk and drives matching particles in
 * NutManager. Start caches the owning obstacle group and subgroup and the z range of the locators.
 * A spawned chunk resets the state. PrepareForUse decides from the group's per-run settings
 * whether the nuts appear and claims one manager index per locator. Step moves the nuts each
 * update, and Finished releases what is left.
 */
using UnityEngine;

public enum NutLocatorGroupState
{    
  NotYetPrepared,
  PreparedAndInUse,
  PreparedButRejected,
  Finished
};

public class NutLocatorGroup : MyMonoBehaviour
{
  private static readonly float Probability = 0.5f;

  public NutLocatorGroupRun run;
  public Transform[] locators;

  public bool useProbability = true;

  private int _numNuts;
  /// <summary>
  /// Manager particle index per locator; -1 means no nut is held, either because none was claimed
  /// yet or because it was collected, passed or released.
  /// </summary>
  private short[] _nutIndices;

  public NutLocatorGroupState state
  {
    get;
    private set;
  }

  public ObstacleGroup obstacleGroup
  {
    get;
    private set;
  }

  public ObstacleSubGroup obstacleSubGroup
  {
    get;
    private set;
  }

  public float minLocalZ
  {
    get;
    private set;
  }

  public float maxLocalZ
  {
    get;
    private set;
  }

  public bool canMirror
  {
    get;
    private set;
  }

  private void Init()
  {
    obstacleGroup = this.GetComponentAbove<ObstacleGroup>();
    obstacleSubGroup = this.GetComponentAbove<ObstacleSubGroup>();

    _numNuts = locators.Length;
    _nutIndices = new short[_numNuts];
    for (int i = 0; i < _numNuts; ++i)
    {
      _nutIndices[i] = -1;
    }

    // Both bounds start at 0, so the range always includes 0: locators at z 3 and 7 give min 0 and
    // max 7.
    minLocalZ = 0f;
    maxLocalZ = 0f;
    for (int i = 0; i < locators.Length; ++i)
    {
      Transform t = locators[i];
      float z = t.localPosition.z;
      if (z > maxLocalZ)
      {
        maxLocalZ = z;
      }

      if (z < minLocalZ)
      {
        minLocalZ = z;
      }
    }

    state = NutLocatorGroupState.NotYetPrepared;
    // True only when the direct parent carries an ObstacleGroup or ObstacleSubGroup component.
    canMirror = (null != parent.GetComponent<ObstacleGroup>()) || (null != parent.GetComponent<ObstacleSubGroup>());
  }

  private void Start()
  {
    Init();
  }

  private void OnDrawGizmos()
  {
    // In edit mode every group is drawn; in play only groups whose nuts are active are drawn.
    if (!Application.isPlaying || (state == NutLocatorGroupState.PreparedAndInUse))
    {
      Color c = Color.yellow;

      Gizmos.matrix = Matrix4x4.identity;
      Gizmos.color = c;

      foreach (Transform t in locators)
      {
        Vector3 p = t.position;
        Vector3 s = new Vector3(1f, 1f, 1f);
        Gizmos.DrawWireCube(p, s);
      }
    }
  }

  public void OnChunkSpawned(Chunk chunk)
  {
    state = NutLocatorGroupState.NotYetPrepared;
  }

  public void PrepareForUse()
  {
    // f stays null only when run matches none of the three cases; a random value is then drawn
    // below.
    float? f = null;
    switch (run)
    {
      case NutLocatorGroupRun.Run1:
        useProbability = obstacleGroup.useProbabilityOnNutRun1;
        if (useProbability)
        {
          f = obstacleGroup.nutRun1Probability;
        }
        break;

      case NutLocatorGroupRun.Run2:
        useProbability = obstacleGroup.useProbabilityOnNutRun2;
        if (useProbability)
        {
          f = obstacleGroup.nutRun2Probability;
        }
        break;

      case NutLocatorGroupRun.Run3:
        useProbability = obstacleGroup.useProbabilityOnNutRun3;
        if (useProbability)
        {
          f = obstacleGroup.nutRun3Probability;
        }
        break;
    }

    if (useProbability)
    {
      if (!f.HasValue)
      {
        f = Random.value;
      }

      // A value under 0.5 accepts the group: a run probability of 0.3 shows the nuts, while 0.7
      // rejects them.
      if (f.HasValue && f.Value < Probability)
      {
        state = NutLocatorGroupState.PreparedAndInUse;
      }
      else
      {
        state = NutLocatorGroupState.PreparedButRejected;
      }
    }
    else
    {
      state = NutLocatorGroupState.PreparedAndInUse;
    }

    if (state == NutLocatorGroupState.PreparedAndInUse)
    {
      // Claims indices from the manager's ring in locator order; the manager does not check
      // whether a slot is already taken.
      for (int i = 0; i < _numNuts; ++i)
      {
        short index = NutManager.instance.GetNextFree();
        _nutIndices[i] = index;
      }
    }
  }

  public void Step(float deltaTime)
  {
    if (state != NutLocatorGroupState.PreparedAndInUse)
    {
      return;
    }

    // Read once per call, so every nut of the group uses the same hoover state.
    bool hoover = PowerupManager.instance.IsActive(PowerupType.Hoover);

    for (int i = 0; i < _numNuts; ++i)
    {
      short index = _nutIndices[i];
      if (index >= 0)
      {
        Vector3 p = locators[i].position;
        // Rotation follows depth at 5 degrees per unit of z. The manager returns -1 once the nut
        // is collected or has passed behind, which stops further updates for this locator.
        _nutIndices[i] = NutManager.instance.SetPositionAndRotation(index, p, 5f * p.z, hoover);
      }
    }
  }

  /// <summary>
  /// Releases only indices still held, so nuts already collected or passed are not freed a second
  /// time.
  /// </summary>
  public void Finished()
  {
    for (int i = 0; i < _numNuts; ++i)
    {
      short index = _nutIndices[i];
      if (index >= 0)
      {
        NutManager.instance.FinishedWith(index);
        _nutIndices[i] = -1;
      }
    }

    state = NutLocatorGroupState.Finished;
  }
}
