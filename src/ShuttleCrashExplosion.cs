/*
 * A singleton that caches its own particle system in ps during Awake.
 */
using UnityEngine;


public class ShuttleCrashExplosion : MySingletonMonoBehaviour<ShuttleCrashExplosion>
{
    protected override void Awake()
    {
        base.Awake();
        ps = particleSystem;
    }

    public ParticleSystem ps { get; private set; }
}
