using UnityEngine;

/// <summary>
/// Base of the game's own components: caches the transform in Awake and exposes its placement as
/// shortcuts (position, localPosition and its single axes, rotations, scale, parent), so other
/// code can move a component without going through transform each time.
/// </summary>
public class MyMonoBehaviour : MonoBehaviour
{
	private Transform _transform;

	/// <summary>
	/// The cached transform. Also valid before Awake has run (e.g. on an inactive object), when it
	/// is fetched on first use.
	/// </summary>
	public Transform theTransform {
		get {
			if ((object)_transform == null) {
				_transform = transform;
			}
			return _transform;
		}
	}

	public Vector3 position {
		get { return theTransform.position; }
		set { theTransform.position = value; }
	}

	public Vector3 localPosition {
		get { return theTransform.localPosition; }
		set { theTransform.localPosition = value; }
	}

	public float localPositionX {
		get { return theTransform.localPosition.x; }
		set {
			Vector3 p = theTransform.localPosition;
			p.x = value;
			theTransform.localPosition = p;
		}
	}

	public float localPositionY {
		get { return theTransform.localPosition.y; }
		set {
			Vector3 p = theTransform.localPosition;
			p.y = value;
			theTransform.localPosition = p;
		}
	}

	public float localPositionZ {
		get { return theTransform.localPosition.z; }
		set {
			Vector3 p = theTransform.localPosition;
			p.z = value;
			theTransform.localPosition = p;
		}
	}

	public Quaternion localRotation {
		get { return theTransform.localRotation; }
		set { theTransform.localRotation = value; }
	}

	public Vector3 localEulerAngles {
		get { return theTransform.localEulerAngles; }
		set { theTransform.localEulerAngles = value; }
	}

	public Vector3 eulerAngles {
		get { return theTransform.eulerAngles; }
		set { theTransform.eulerAngles = value; }
	}

	public Vector3 localScale {
		get { return theTransform.localScale; }
		set { theTransform.localScale = value; }
	}

	public Transform parent {
		get { return theTransform.parent; }
		set { theTransform.parent = value; }
	}

	/// <summary>
	/// Subclasses override this and call base.Awake() first.
	/// </summary>
	protected virtual void Awake()
	{
		_transform = transform;
	}
}
