/*
 * Plays random firework bursts during play. Awake gathers the child particle systems and
 * subscribes to game state transitions. Entering play starts or resumes a looping coroutine on a
 * Job, and ending play pauses it. Each pass waits a random time, then fires one non-looping system
 * at a random spot and colour.
 */
using System.Collections;
using Toolbox;
using UnityEngine;


public class Fireworks : MySingletonMonoBehaviour<Fireworks>
{
    ParticleSystem[] _particleSystems;
    int _numParticleSystems;
    Job _job;

    readonly Color c0 = new Color32(201, 133, 133, 255);
    readonly Color c1 = new Color32(211, 76, 219, 255);
    readonly Color c2 = new Color32(191, 244, 70, 255);
    readonly Color c3 = new Color32(255, 219, 121, 255);
    readonly Color c4 = new Color32(101, 249, 249, 255);


    protected override void Awake()
    {
        if (DeviceSpecific.shortDrawDistance)
        {
            // The object is destroyed before base.Awake runs. OnDestroy then removes a handler
            // that was never added, which does nothing.
            Destroy(gameObject);
            return;
        }
        base.Awake();
        _particleSystems = GetComponentsInChildren<ParticleSystem>();
        _numParticleSystems = _particleSystems.Length;
        _job = new Job(this);
        GameStateManager.onGameStateTransition += OnGameStateTransition;

        Initialised();
    }

    void OnDestroy()
    {
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
    }

    void Start()
    {
        for (int i = 0; i < _numParticleSystems; ++i)
        {
            // With looping off, each Play in Trigger emits a single burst.
            _particleSystems[i].loop = false;
        }
    }


    void OnGameStateTransition(GameStateTransition transition)
    {
        switch (transition)
        {
            case GameStateTransition.Idle_To_Playing:
                {
                    if (_job.ready)
                    {
                        // A fresh coroutine starts only when the job reports ready; otherwise a
                        // paused one carries on where it stopped.
                        _job.Run(TriggerCR());
                    }
                    else if (_job.paused)
                    {
                        _job.Resume();
                    }
                }
                break;
            case GameStateTransition.SaveMe_To_Ended:
            case GameStateTransition.Playing_To_Ended:
                {
                    if (_job.running)
                    {
                        _job.Pause();
                    }
                }
                break;
        }
    }

    void Trigger()
    {
        ParticleSystem particleSystem = RandomHelper.RandomElement(_particleSystems);
        Vector3 v = Vector3.zero;
        // The local position is x in -20..20 and y in -10..10, on the z = 0 plane.
        v.x = Mathf.Lerp(-20.0f, 20.0f, Random.value);
        v.y = Mathf.Lerp(-10.0f, 10.0f, Random.value);
        v.z = 0.0f;
        particleSystem.transform.localPosition = v;
        particleSystem.startColor = RandomHelper.RandomValue(new Color[] { c0, c1, c2, c3, c4 });
        particleSystem.Play();
    }

    IEnumerator TriggerCR()
    {
        for (; ; )
        {
            // Waits a random 3 to 10 seconds, so Random.value 0.5 gives 6.5. The wait counts down
            // with scaled deltaTime, so a zero time scale stalls it.
            float timer = Mathf.Lerp(3.0f, 10.0f, Random.value);
            while (timer > 0.0f)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            Trigger();
        }
    }
}
