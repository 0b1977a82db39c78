/*
 * Shows short expanding flashes where nuts are picked up, using a small fixed pool of particles
 * owned by one particle system. Start emits the pool, copies the particles into an array, parks
 * them out of sight and then starts a coroutine. Trigger claims the next slot in a ring and
 * restarts its timer, and the coroutine grows each running flash and pushes the array back to the
 * system. Game state changes reset the pool on entering idle, and run or pause the coroutine as
 * play starts and ends.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NutFlash : MonoBehaviour
{
  private static readonly int MaxNumParticles = 4;

  private static NutFlash _instance;

  /// <summary>
  /// Per-slot timer: t runs from 0 to 1 while a flash plays, and 1 marks an idle slot.
  /// </summary>
  private struct Flash
  {
    public float t;
  }

  public ParticleSystem flashParticleSystem;

  private ParticleSystem.Particle[] _particles;
  private int _numParticles;
  private int _nextParticleIndex;
  private Task _task;
  private Flash[] _flashes;

  public static NutFlash instance
  {
    get { return _instance; }
  }

  private void Awake()
  {
    _instance = this;
  }

  private IEnumerator Start()
  {
    // Particles exist only a frame after Emit, so the count and array sizes are read after the
    // yield and may differ from MaxNumParticles.
    flashParticleSystem.Emit(MaxNumParticles);
    yield return null;

    _numParticles = flashParticleSystem.particleCount;
    _particles = new ParticleSystem.Particle[_numParticles];
    _flashes = new Flash[_numParticles];

    int n = flashParticleSystem.GetParticles(_particles);

    DoReset();

    GameStateManager.onGameStateTransition += OnGameStateTransition;

    _task = Task.Create(UpdateCR());

    yield break;
  }

  private void OnDestroy()
  {
    GameStateManager.onGameStateTransition -= OnGameStateTransition;
  }

  /// <summary>
  /// Reuses slots in ring order without checking whether one is still playing, so with 4 slots the
  /// fifth trigger restarts the first flash.
  /// </summary>
  public void Trigger(Vector3 p)
  {
    int i = GetNextFree();

    _particles[i].position = p;
    _particles[i].rotation = 360f * Random.value;

    _flashes[i].t = 0f;
  }

  private IEnumerator UpdateCR()
  {
    while (true)
    {
      float dt = Time.deltaTime;
      // t advances by 10 per second, so a flash lasts about 0.1 s (about six frames at 60 fps).
      // Size 8*t is set before the increment, so it grows from 0 to just under 8.
      float inc = dt * 10f;
      int c = 0;

      for (int i = 0; i < _numParticles; ++i)
      {
        if (_flashes[i].t < 1f)
        {
          _particles[i].size = 8f * _flashes[i].t;

          _flashes[i].t += inc;
          if (_flashes[i].t >= 1f)
          {
            _particles[i].position = GetInactivePosition(i);
            _flashes[i].t = 1f;
          }

          c++;
        }
      }

      // Skips the upload when no flash was animated this frame.
      if (c > 0)
      {
        flashParticleSystem.SetParticles(_particles, _numParticles);
      }

      yield return null;
    }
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
        _task.RunOrResume();
        break;

      case GameStateTransition.Playing_To_Ended:
      case GameStateTransition.SaveMe_To_Ended:
        _task.Pause();
        break;
    }
  }

  private void DoReset()
  {
    _nextParticleIndex = 0;

    for (int i = 0; i < _numParticles; ++i)
    {
      _particles[i].position = GetInactivePosition(i);
      _particles[i].size = 1f;
      _particles[i].rotation = 0f;
      _particles[i].velocity = Vector3.zero;

      _flashes[i].t = 1f;
    }

    flashParticleSystem.SetParticles(_particles, _numParticles);
  }

  public int GetNextFree()
  {
    int i = _nextParticleIndex++;
    if (_nextParticleIndex == _numParticles)
    {
      _nextParticleIndex = 0;
    }

    return i;
  }

  /// <summary>
  /// Each slot gets its own parking spot, e.g. slot 2 goes to (0, -202, -100).
  /// </summary>
  private Vector3 GetInactivePosition(int index)
  {
    // Just keep 'em local and place 'em deep. Local positions are scaled by the 
    // transforms inverse parents scale and so local space and world space are 
    // not the same. They use world space scaling when the particle system 
    // simulation space is not 'LocalSpace'
    return new Vector3(0, -200 - index, -100);
  }
}
