/*
 * Ties a particle system's active state to its prop's life: it is shown on PrepareForUse and
 * hidden on Finished. Flagged systems are destroyed on low-end devices before subscribing.
 */
using UnityEngine;

public class PropParticleSystem : MyMonoBehaviour 
{
	public bool disableOnLowEndDevice;

	public ParticleSystem ps { get; private set; }
	public Prop prop { get; private set; } 

	protected override void Awake ()
	{
		base.Awake ();

		ps = particleSystem;

		if (disableOnLowEndDevice && DeviceSpecific.isLowEndDevice) {
			Destroy (gameObject);
		} else {
			prop = this.GetComponentAbove <Prop>();
			if (null != prop) {
				prop.onPrepareForUse += OnPropPrepareForUse;
				prop.onFinished += OnPropFinished;
			}
		}
	}

  private void OnPropPrepareForUse () {
		ps.gameObject.SetActive(true);
	}

  private void OnPropFinished () {
		ps.gameObject.SetActive(false);
	}
}
