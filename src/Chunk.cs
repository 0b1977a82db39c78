/*
 * Runs one pooled stretch of track. Awake caches its child obstacle groups and scenery
 * placeholders, and Start measures its length. Taking the chunk from the pool turns on every
 * always-on obstacle group and one randomly picked switchable group, and may attach a background
 * prop. Step then advances active groups, drifts the background prop and spawns or despawns
 * placeholder props by world Z. Returning the chunk to the pool finishes everything and hands the
 * background prop back to its pool.
 */
using UnityEngine;
using System.Linq;
using Toolbox; 

public class Chunk : MyMonoBehaviour
{
	static readonly float BackgroundSceneryPropMoveSpeed = 3f; 

    /// <summary>
    /// Static scratch buffers shared by every chunk and refilled on each call to
    /// ChooseObstacleGroup, so only the first count entries filled in that call are read; their
    /// size of 16 caps how many easy or hard switchable groups a chunk can hold while difficulty
    /// ramping is on.
    /// </summary>
    static ObstacleGroup[] _easyObstacleGroups = new ObstacleGroup[16];
    static ObstacleGroup[] _hardObstacleGroups = new ObstacleGroup[16];
 
    public bool editorPriority;
    public ChunkType type;

    private Pooled _pooled;
    private ObstacleGroup[] _allObstacleGroups;
    private ObstacleGroup[] _alwaysOnObstacleGroups;
    private ObstacleGroup[] _switchableObstacleGroups;
    private SceneryPropPlaceholder[] _sceneryPropPlaceholders;
    private SceneryProp _backgroundSceneryProp;
    private float _length;
    [HideInInspector] public bool playerCarDidEnter;
    [HideInInspector] public bool playerCarDidExit;

    public int addIndex; 

    public Pooled pooled
    {
        get
        {
            return _pooled;
        }
    }

    public bool isInPool
    {
        get
        {
            return _pooled.isInPool;
        }
    }

    public bool isTransition
    {
        get
        {
            return ChunkTypeIsTransition(this.type);
        }
    }

    public ObstacleGroup[] allObstacleGroups 
    {
        get
        {
            return _allObstacleGroups;
        }
    }

    public float length
    {
        get
        { 
            return _length; 
        }
    }

    bool _hasT2 = false;
    public bool hasT2 { get { return _hasT2; } }

    public bool isStig { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        // Worked out once from type during Awake, so a later change to type does not update it.
        isStig = (type == ChunkType.StigBegin || type == ChunkType.StigEasy || type == ChunkType.Stig || type == ChunkType.StigEnd);

        _pooled = gameObject.AddComponent<Pooled>();
        // Passing true also collects groups on inactive children, while the placeholder lookup
        // below uses the default and finds only active ones.
        _allObstacleGroups = GetComponentsInChildren<ObstacleGroup>(true);
        _alwaysOnObstacleGroups = _allObstacleGroups.Where(o => o.alwaysOn).ToArray();
        _switchableObstacleGroups = _allObstacleGroups.Where(o => o.alwaysOn == false).ToArray();
        _sceneryPropPlaceholders = GetComponentsInChildren<SceneryPropPlaceholder>();

        // Scans only the placeholders cached just above, so it must follow that lookup.
        _hasT2 = CheckForSceneryPropType(SceneryPropType.T2);
    }


    void Start()
    {
        // Start runs after Awake, so the cached arrays already exist; the length is measured once
        // and not refreshed on reuse.
        _length = CalcLength();
    }
    public void OnGetFromChunkPool()
    {
        // One coin flip is shared by all groups spawned here, so they all get the same side value.
        var alwaysRight = Random.value > 0.5f;

        for (int i = 0; i < _alwaysOnObstacleGroups.Length; i++)
        {
            var oG = _alwaysOnObstacleGroups[i];
            oG.OnChunkSpawned(this, alwaysRight);
            oG.PrepareForUse();
        }

        // At most one switchable group is prepared per spawn; the rest stay as they were left by
        // Finished on the last return.
        var switchableObstacleGroups = _switchableObstacleGroups;
        if (switchableObstacleGroups.Length > 0)
        {
            var oG = ChooseObstacleGroup(switchableObstacleGroups);
            oG.OnChunkSpawned(this, alwaysRight);
            oG.PrepareForUse();
        }

        if (ChunkManager.instance.CanSpawnBackgroundSceneryProp(this))
        {
            // May return null when no background prop is available, in which case the chunk has
            // none this time.
            _backgroundSceneryProp = SceneryPropPool.instance.FindSceneryProp(SceneryPropType.Background);
            if (_backgroundSceneryProp != null)
            {
                _backgroundSceneryProp.parent = theTransform;
                _backgroundSceneryProp.localPosition = Vector3.zero;
                if (_backgroundSceneryProp.backgroundCanRotate180)
                {
                    var angle = RandomHelper.RandomValue(0f, 180f);
                    _backgroundSceneryProp.localEulerAngles = new Vector3(0f, angle, 0f);
                }
                _backgroundSceneryProp.PrepareForUse();
            }
        }

        // Reset on every reuse, because a pooled chunk keeps field values from its previous run.
        playerCarDidEnter = false;
        playerCarDidExit = false;
        addIndex = 0;
    }

    public void OnReturnToChunkPool()
    {
        // Finishes every placeholder and group, not just those in use, so nothing carries over
        // into the next spawn.
        for (int i = 0; i < _sceneryPropPlaceholders.Length; i++)
        {
            var sceneryPropPlaceholder = _sceneryPropPlaceholders[i];
            sceneryPropPlaceholder.Finished();
        }

        for (int i = 0; i < _allObstacleGroups.Length; i++)
        {
            var obstacleGroup = _allObstacleGroups[i];
            obstacleGroup.Finished();
        }

        if (_backgroundSceneryProp != null)
        {
            _backgroundSceneryProp.Finished();
            SceneryPropPool.instance.ReturnProp(_backgroundSceneryProp);
            _backgroundSceneryProp = null;
        }
    }

    public void Step(float deltaTime)
    {
        // Obstacles first, then the background prop, then placeholders, which may also return the
        // background prop if it has passed the despawn line.
        UpdateObstacleGroups(deltaTime);
        UpdateBackgroundSceneryProp(deltaTime);
        UpdateSceneryPropPlaceholders(deltaTime);
    }

    public void RemoveObstacles(float minZ, float maxZ)
    {
        // Each group gets the Z range, whether or not it is active; the Remove methods below do
        // the same for nuts and pickups.
        for (int i = 0; i < _allObstacleGroups.Length; i++)
        {
            var obstacleGroup = _allObstacleGroups[i];
            obstacleGroup.RemoveProps(minZ, maxZ);
        }
    }

    public void RemoveNuts(float minZ, float maxZ)
    {
        for (int i = 0; i < _allObstacleGroups.Length; i++)
        {
            var obstacleGroup = _allObstacleGroups[i];
            obstacleGroup.RemoveNuts(minZ, maxZ);
        }
    }

    public void RemovePickups(float minZ, float maxZ)
    {
        for (int i = 0; i < _allObstacleGroups.Length; i++)
        {
            var obstacleGroup = _allObstacleGroups[i];
            obstacleGroup.RemovePickups(minZ, maxZ);
        }
    }

    /// <summary>
    /// Treats each prop or placeholder as covering 32 units from its local z and returns the
    /// farthest end. For example, children at 0 and 32 give max 32, then 64, so the result is 64;
    /// with no children it returns 0. Equal minZ and maxZ mark that nothing has been seen yet.
    /// </summary>
    public float CalcLength()
    {
        var sceneryProps = GetComponentsInChildren<SceneryProp>();
        var sceneryPropPlaceholders = GetComponentsInChildren<SceneryPropPlaceholder>();

        float minZ = 0f;
        float maxZ = 0f;

        foreach (var sceneryProp in sceneryProps)
        {
            var p = sceneryProp.transform.localPosition.z;
            var q = p + 32f;
            if (minZ == maxZ)
            {
                minZ = p;
                maxZ = q;
            }
            else
            {
                if (p < minZ)
                    minZ = p;
                if (q > maxZ)
                    maxZ = q;
            }
        }

        foreach (var sceneryPropPlaceholder in sceneryPropPlaceholders)
        {
            var p = sceneryPropPlaceholder.transform.localPosition.z;
            var q = p + 32f;
            if (minZ == maxZ)
            {
                minZ = p;
                maxZ = q;
            }
            else
            {
                if (p < minZ)
                    minZ = p;
                if (q > maxZ)
                    maxZ = q;
            }
        }

        return maxZ;
    }

    public static bool ChunkTypeIsTransition(ChunkType type)
    {
        return type == ChunkType.SlowToMediumTransition || type == ChunkType.MediumToFastTransition;
    }

    ObstacleGroup ChooseObstacleGroup(ObstacleGroup[] groups)
    {
        int numGroups = groups.Length;
        ObstacleGroup group = null;

        // With ramping on, groups are split by difficulty. Groups that are neither Easy nor Hard
        // fall outside both lists and can be picked only in the fallback over all groups.
        if (Config.misc.rampDifficulty)
        {
            int numEasyGroups = 0;
            int numHardGroups = 0;
            for (int i = 0; i < numGroups; i++)
            {
                var oG = groups[i];
                if (oG.difficulty == ObstacleGroupDifficulty.Easy)
                {
                    _easyObstacleGroups[numEasyGroups++] = oG;
                }
                else if (oG.difficulty == ObstacleGroupDifficulty.Hard)
                {
                    _hardObstacleGroups[numHardGroups++] = oG;
                }
            }

            if (numEasyGroups == 0 || numHardGroups == 0)
            {
                // Either all the groups are easy or all the groups are hard
                group = RandomObstacleGroup(groups, groups.Length);
            }
            else
            {
                // We have some hard and some easy groups to choose from
                var diceRoll = UnityEngine.Random.value;
                // The roll is uniform in 0 to 1, so a threshold of 0.3 picks a hard group about
                // 30% of the time.
                if (diceRoll < ChunkManager.instance.difficultyThreshold)
                {
                    group = RandomObstacleGroup(_hardObstacleGroups, numHardGroups);
                }
                else
                {
                    group = RandomObstacleGroup(_easyObstacleGroups, numEasyGroups);
                }
            }
        }
        else
        {
            group = RandomObstacleGroup(groups, groups.Length);
        }

        return group;
    }

    ObstacleGroup RandomObstacleGroup(ObstacleGroup[] groups, int numGroups)
    {
        // The integer overload excludes the upper bound, giving an index from 0 to numGroups - 1;
        // numGroups must be positive.
        var index = Random.Range(0, numGroups);
        return groups[index];
    }

    void UpdateBackgroundSceneryProp(float deltaTime)
    {
        if (_backgroundSceneryProp != null)
        {
            // Moves the prop toward +Z at 3 units per second, using the frame's Time.deltaTime.
            _backgroundSceneryProp.localPositionZ += Time.deltaTime * BackgroundSceneryPropMoveSpeed;
        }
    }

    void UpdateObstacleGroups(float deltaTime)
    {
        for (int i = 0; i < _allObstacleGroups.Length; i++)
        {
            // Inactive groups, such as switchable groups not chosen this spawn, are skipped.
            if (_allObstacleGroups[i].isActive)
            {
                _allObstacleGroups[i].Step(deltaTime);
            }
        }
    }

    void UpdateSceneryPropPlaceholders(float deltaTime)
    {
        var spawnThresholdZ = ChunkManager.instance.sceneryPropSpawnZ;
        var despawnThresholdZ = -40f; /* Units behind the player */
        var numSceneryPropPlaceholders = _sceneryPropPlaceholders.Length;
        // Start chunks keep props until 100 units behind instead of 40.
        if (type == ChunkType.StartNormal || type == ChunkType.StartTutorial)
        {
            despawnThresholdZ = -100f;
        }

        for (int i = 0; i < numSceneryPropPlaceholders; i++)
        {
            var sceneryPropPlaceholder = _sceneryPropPlaceholders[i];
            var z = sceneryPropPlaceholder.position.z;
            if (null == sceneryPropPlaceholder.prop)
            {
                // An empty placeholder gets a prop only inside the window above the despawn line
                // and up to the spawn line. With a spawn Z of 200, a placeholder at 150 is filled,
                // while one at -50 is left empty.
                if (z > despawnThresholdZ && z <= spawnThresholdZ)
                {
                    sceneryPropPlaceholder.PrepareForUse();
                }
            }
            else if (z < despawnThresholdZ)
            {
                sceneryPropPlaceholder.Finished();
            }

            // Checked again after spawning, so a prop created this frame is stepped in the same
            // frame.
            if (null != sceneryPropPlaceholder.prop)
            {
                sceneryPropPlaceholder.Step(deltaTime);
            }
        }

        if (_backgroundSceneryProp != null)
        {
            // Uses world Z, the same measure as the placeholders, and the same despawn line.
            var z = _backgroundSceneryProp.position.z;
            if (z < despawnThresholdZ)
            {
                _backgroundSceneryProp.Finished();
                SceneryPropPool.instance.ReturnProp(_backgroundSceneryProp);
                _backgroundSceneryProp = null;
            }
        }
    }

    bool CheckForSceneryPropType(SceneryPropType type)
    {
        var res = false;
        // Stops at the first placeholder of the requested type.
        for (int i = 0; i < _sceneryPropPlaceholders.Length; i++)
        {
            var sceneryPropPlaceholder = _sceneryPropPlaceholders[i];
            if (sceneryPropPlaceholder.type == type)
            {
                res = true;
                break;
            }
        }
        return res;
    }
}
