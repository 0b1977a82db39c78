/*
 * Bends the world sideways and downwards with distance by writing offsets into each loaded
 * material whose shader is in the list. CalcWorldPosition applies the same bend to a point on the
 * CPU, matching what those shaders are given. Start waits a frame, gathers the matching materials,
 * sets their distance and vertical offset, creates the update task and only then subscribes to
 * state transitions. The task pushes a swaying sideways offset every frame while advancing a
 * timer, and state transitions run, pause, resume it or reset the timer. OnDestroy zeroes the
 * offsets on the gathered materials so they are not left bent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CurveController : MonoBehaviour
{
    #region inspector

    public Shader[] shaders = null;
    /// <summary>
    /// The z distance at which the bend factor reaches 1; the bend grows with the square of z over
    /// this value.
    /// </summary>
    public float distance = 100f;
    public float xOffsetMax = 30f;
    /// <summary>
    /// Cycles per second of timer, scaled by overallSpeedFactor; 0.05 × 1 gives one full
    /// left-and-right sway every 20 seconds.
    /// </summary>
    public float xOffsetSpeed = 0.05f;
    public float yOffsetMax = 10f;
    public float yOffsetSpeed = 0.01f;
    public float overallSpeedFactor = 1f;

    #endregion

    #region private

    private static readonly float TwoPi = Mathf.PI * 2f;
    private static CurveController _instance;

    private Task _task;
    private float _xOffset;
    private float _yOffset;
    /// <summary>
    /// Seconds of running time; it advances only while the task runs and is zeroed on Ended_To_Idle
    /// and on a tutorial restart.
    /// </summary>
    private float _timer;
    private List<Material> _materials;
    private int _numMaterials;

    #endregion

    #region properties

    public static CurveController instance
    {
        get { return _instance; }
    }

    #endregion

    #region Monobehaviour

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
        if (_materials != null)
        {
            // Reset material properties
            for (int i = 0; i < _materials.Count; i++)
            {
                Material m = _materials[i];
                m.SetFloat("_OffsetX", 0f);
                m.SetFloat("_OffsetY", 0f);
            }
        }
    }

    private IEnumerator Start()
    {
        yield return null;

        _materials = new List<Material>();
        // FindObjectsOfTypeAll also returns loaded material assets, not only those used by objects
        // in the scene.
        Material[] materials = Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[];
        foreach (var m in materials)
        {
            if (shaders.Contains(m.shader) == true)
            {
                _materials.Add(m);
                m.SetFloat("_Distance", distance);
                m.SetFloat("_OffsetY", YOffset());
            }
        }

        _task = Task.Create(UpdateCR());
        // Subscribing after the task exists means a transition never reaches a null _task.
        GameStateManager.onGameStateTransition += OnGameStateTransition;

        yield return null;
    }

    #endregion

    #region public

    /// <summary>
    /// With distance 100 and z 50, d is 0.5 and the factor 0.25; at an x offset of 30 and a y
    /// offset of −10 the point moves +7.5 in x and −2.5 in y. Negative z is clamped to 0, so points
    /// behind the player are not moved.
    /// </summary>
    public Vector3 CalcWorldPosition(Vector3 p)
    {
        // p.z is distance from player
        float clampedZ = Mathf.Max(0f, p.z);
        float d = clampedZ / distance;
        float offset = (d * d);
        Vector3 pW = p;
        pW.x += (offset * XOffset());
        pW.y += (offset * YOffset());
        return pW;
    }

    #endregion

    #region private

    private IEnumerator UpdateCR()
    {
        while (true)
        {
            float xOffset = XOffset();

            float yOffset = YOffset();

            // Share the wealth..
            int n = _materials.Count;
            for (int i = 0; i < n; i++)
            {
                Material m = _materials[i];
                m.SetFloat("_OffsetX", xOffset);
                m.SetFloat("_OffsetY", yOffset);
            }
            // The timer advances after the offsets are pushed, so materials get the value for the
            // start of the frame.
            _timer += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Wraps the scaled timer into [0, 1) and maps it through a sign-preserving sine squared; t =
    /// 0.25 gives 30, t = 0.75 gives −30 and t = 0.125 gives 0.5 × 30 = 15. It also stores the
    /// result in _xOffset.
    /// </summary>
    public float XOffset()
    {
        float s = overallSpeedFactor * xOffsetSpeed;
        float t = Mathf.Repeat(_timer * s, 1f);
        float f = SinSquaredWithSign(TwoPi * t);
        _xOffset = (xOffsetMax * f);
        return _xOffset;
    }

    private float YOffset()
    {
        // Constant: the vertical offset never varies over time.
        return -yOffsetMax;
    }

    private float SinSquaredWithSign(float rads)
    {
        float s = Mathf.Sin(rads);
        float s2 = s * s;
        if (s >= 0f)
        {
            return s2;
        }
        else
        {
            return -s2;
        }
    }

    #endregion

    private void OnGameStateTransition(GameStateTransition transition)
    {
        switch (transition)
        {
            case GameStateTransition.Idle_To_Playing:
                _task.RunOrResume();
                break;
            case GameStateTransition.Playing_To_Paused:
            case GameStateTransition.Playing_To_SaveMe:
            case GameStateTransition.Playing_To_Ended:
                _task.Pause();
                break;
            case GameStateTransition.Resuming_To_Playing:
            case GameStateTransition.Resurrecting_To_Playing:
                _task.Resume();
                break;
            case GameStateTransition.Ended_To_Idle:
                // With the timer at 0 the next run starts unbent sideways, since the sine of 0 is
                // 0.
                _timer = 0;
                break;
            case GameStateTransition.Playing_To_RestartingTutorial:
                _task.Pause();
                break;
            case GameStateTransition.RestartingTutorial_To_Playing:
                _timer = 0;
                _task.RunOrResume();
                break;
        }
    }
}
