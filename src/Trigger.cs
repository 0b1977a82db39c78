/*
 * Tags a collider with a TriggerType and, in Awake, caches its BoxCollider and the ObstacleProp
 * found by GetComponentAbove.
 */
using UnityEngine;

public class Trigger : MyMonoBehaviour {
	public TriggerType type;
	
	private BoxCollider _boxCollider;
	
	public BoxCollider boxCollider {
		get { return _boxCollider; }
	}

	public ObstacleProp obstacleProp {
		get;
		private set;
	}

	protected override void Awake() {
		base.Awake();
		_boxCollider = collider as BoxCollider;
		obstacleProp = this.GetComponentAbove<ObstacleProp>();
	}
}
