using System.Linq;
using UnityEngine;

/// <summary>
/// Slot in a chunk that borrows a scenery prop from the pool while in use and hands it back on
/// Finished.
/// </summary>
public class SceneryPropPlaceholder : PropPlaceholder
{
	public SceneryPropType type;
	public SceneryProp[] allowedProps;
	private SceneryProp _prop = null;

	public SceneryProp prop { get { return  _prop; } }

	private void Start () {
		// Null entries are dropped so the random pick cannot land on an empty slot.
		allowedProps = allowedProps.Where(p => p != null).ToArray ();
	}

  public override void PrepareForUse () {
		base.PrepareForUse ();

		// get prop from pool
		if (allowedProps.Length > 0) {
			int whichAllowedProp = Random.Range(0, allowedProps.Length);
			// Matching is by prop id, so only a free instance of that exact prop is taken; if none
			// is free, the slot stays empty.
			_prop = SceneryPropPool.instance.FindSceneryProp(allowedProps[whichAllowedProp].id);
		} else {
			_prop = SceneryPropPool.instance.FindSceneryProp (type);
		}

		if (null != _prop) {
			_prop.parent = this.theTransform;
			_prop.localPosition = Vector3.zero;
			_prop.localRotation = Quaternion.identity;
			_prop.PrepareForUse ();
		}
	}

	public override void Step (float deltaTime) {
		base.Step (deltaTime);

		if (_prop != null) {
			_prop.Step(deltaTime);
		}
	}

  public override void Finished () {
		base.Finished ();

		if (null != _prop) {
			_prop.Finished ();
			SceneryPropPool.instance.ReturnProp (_prop);
		}

		_prop = null;
	}
}
