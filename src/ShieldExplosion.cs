/*
 * A singleton exposing its particle system as ps.
 */
using UnityEngine;


public class ShieldExplosion : MySingletonMonoBehaviour<ShieldExplosion>
{
    protected override void Awake()
    {
        base.Awake();
        ps = particleSystem;
    }

    public ParticleSystem ps { get; private set; }

    public void FaceCamera()
    {
        Vector3 cameraPosition = GameCamera.instance.position;
        transform.LookAt(cameraPosition, Vector3.up);
        // Pitching 90 degrees about local x after LookAt turns the local up axis, rather than
        // forward, toward the camera.
        transform.Rotate(new Vector3(90.0f, 0.0f, 0.0f));
    }
}
