/*
 * A singleton that exposes its own particle system as ps, set during Awake.
 */
using UnityEngine;


public class ShieldCrash : MySingletonMonoBehaviour<ShieldCrash>
{
    protected override void Awake()
    {
        base.Awake();
        ps = particleSystem;
    }

    public ParticleSystem ps { get; private set; }
}
