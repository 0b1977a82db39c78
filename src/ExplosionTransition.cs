/*
 * A singleton that caches its own particle system in ps after base Awake.
 */
using UnityEngine;


public class ExplosionTransition : MySingletonMonoBehaviour<ExplosionTransition>
{
    protected override void Awake()
    {
        base.Awake();
        ps = particleSystem;
    }

    public ParticleSystem ps { get; private set; }
}
