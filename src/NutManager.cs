/*
 * Owns the particle system that draws every nut and hands out its particles as a ring of indices
 * to locator groups. A group claims an index with GetNextFree and feeds world positions through
 * SetPositionAndRotation each update. It gets -1 back once the nut is collected or has fallen
 * behind. Changes reach the particle system only when ApplyChanges uploads the whole array.
 * Collection raises onCollected and triggers a NutFlash at the pickup point, and entering idle
 * parks all particles and clears the counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NutManager : MonoBehaviour
{
  private static readonly int MaxNumNutParticles = 130;

  private static NutManager _instance;

  public static System.Action onCollected;

  public string _analytics;
  public ParticleSystem nutParticleSystem;
  private ParticleSystem.Particle[] _nutParticles;
  private int _numNutParticles;
  private short _nextNutParticleIndex;

  private PlayerCar _playerCar;

  private int _numActive;
  private int _maxNumActive;

  public static NutManager instance
  {
    get { return _instance; }
  }

  private void Awake()
  {
    _instance = this;

    GameStateManager.onGameStateTransition += OnGameStateTransition;
  }

  void OnDestroy()
  {
    GameStateManager.onGameStateTransition -= OnGameStateTransition;
  }

  private IEnumerator Start()
  {
    nutParticleSystem.Emit(MaxNumNutParticles);
    yield return null;

    _numNutParticles = nutParticleSystem.particleCount;
    _nutParticles = new ParticleSystem.Particle[_numNutParticles];

    _playerCar = PlayerCar.instance;

    DoReset();

    yield break;
  }

  public short GetNextFree()
  {
    // Wraps to 0 at the end of the array without checking whether the slot is still in use;
    // _numActive and _maxNumActive only count claims and releases.
    short i = _nextNutParticleIndex++;
    if (_nextNutParticleIndex == _numNutParticles)
    {
      _nextNutParticleIndex = 0;
    }

    ++_numActive;
    if (_numActive > _maxNumActive)
    {
      _maxNumActive = _numActive;
    }

    return i;
  }

  public short SetPositionAndRotation(short index, Vector3 p, float r, bool suckerActive)
  {
    Vector3 playerP = _playerCar.position;
    // Nuts more than 5 units behind z = 0 are released at once.
    if (p.z < -5f)
    {
      FinishedWith(index);
      return -1;
    }

    if (suckerActive)
    {
      float suckerDistance = 6f;
      // Pull strength is (1 - z/6) cubed, toward (0, player y + 1, 0). At z 3 this gives 0.125; at
      // z 0 or less it gives 1, which puts the nut exactly on the target so the check below
      // collects it.
      if (p.z < suckerDistance)
      {
        float temp = 1f - (Mathf.Max(p.z, 0f) / suckerDistance);
        temp = temp * temp * temp;
        p.x = Mathf.Lerp(p.x, 0f, temp);
        p.y = Mathf.Lerp(p.y, playerP.y + 1f, temp);
        p.z = Mathf.Lerp(p.z, 0f, temp);
      }
    }

    // The pickup box is centred on x = 0, z = 0. Vertically, the nut must sit less than 1 unit
    // below the player's y and less than 3 units above it.
    if (Mathf.Abs(p.x) < 1.75f && Mathf.Abs(p.z) < 2.5f)
    {
      float temp = playerP.y - p.y;
      if (temp < 1f && temp > -3f)
      {
        Collected(index);
        FinishedWith(index);

        NutFlash.instance.Trigger(p);

        return -1;
      }
    }

    // Only the array changes here; ApplyChanges must run afterwards for the move to show.
    _nutParticles[index].position = WorldToLocal(p);
    _nutParticles[index].rotation = r;
    return index;
  }

  public void Collected(short index)
  {
    if (null != onCollected)
    {
      onCollected();
    }
  }

  /// <summary>
  /// Each call lowers _numActive, so an index must be released only once per claim.
  /// </summary>
  public void FinishedWith(short index)
  {
    _nutParticles[index].position = GetInactivePosition(index);   
    _nutParticles[index].rotation = 0f;
    --_numActive;
  }

  public void ApplyChanges()
  {
    nutParticleSystem.SetParticles(_nutParticles, _numNutParticles);
  }

  private void OnGameStateTransition(GameStateTransition transition)
  {
    switch (transition)
    {
      case GameStateTransition.Ended_To_Idle:
      case GameStateTransition.Startup_To_Idle:
        DoReset();
        break;

      case GameStateTransition.Idle_To_Playing:
        break;

      case GameStateTransition.Playing_To_Ended:
      case GameStateTransition.SaveMe_To_Ended:
        break;
    }
  }

  private void DoReset()
  {
    _nextNutParticleIndex = 0;
    _numActive = 0;
    _maxNumActive = 0;

    // Reads the current particles first, so fields not reset below keep the values the system gave
    // them.
    int n = nutParticleSystem.GetParticles(_nutParticles);

    for (short i = 0; i < _numNutParticles; ++i)
    {
      _nutParticles[i].position = GetInactivePosition(i);
      _nutParticles[i].rotation = 0f;
      _nutParticles[i].velocity = Vector3.zero;
    }

    nutParticleSystem.SetParticles(_nutParticles, _numNutParticles);
  }

  /// <summary>
  /// Each index gets its own parking spot, e.g. index 5 goes to (0, -205, -200).
  /// </summary>
  private Vector3 GetInactivePosition(short index)
  {
    // Just keep 'em local and place 'em deep. Local positions are scaled by the 
    // transforms inverse parents scale and so local space and world space are 
    // not the same. They use world space scaling when the particle system 
    // simulation space is not 'LocalSpace'
    return WorldToLocal(new Vector3(0, -200 - index, -200));
  }

  /// <summary>
  /// Returns its input unchanged, so positions are used exactly as given.
  /// </summary>
  private Vector3 WorldToLocal(Vector3 p)
  {
    return p;
  }

  [ContextMenu("Toggle Nuts")]
  void DevToggleNuts()
  {
    nutParticleSystem.gameObject.SetActive(!nutParticleSystem.gameObject.activeInHierarchy);
  }
}
