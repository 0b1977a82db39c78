/*
 * Marks a mesh as pooled; Awake records its parent, local position and rotation for restoring on
 * return, and isInPool tracks availability.
 */
using UnityEngine;

public class Pooled : MonoBehaviour {

	public Transform parentWhenInPool;
	public Vector3 localPositionWhenInPool;
	public Quaternion localRotationWhenInPool;
	public bool isInPool = true;

	void Awake () {
		parentWhenInPool = transform.parent;
		localPositionWhenInPool = transform.localPosition;
		localRotationWhenInPool = transform.localRotation;
	}
	
}
