/*
 * A slot inside an obstacle group that borrows a prop from the pool for each use. PrepareForUse
 * picks a prop from the allowed list or by type, attaches it at the slot's origin, sets its speed
 * and prepares it, then moves a child nut group onto the prop so the nuts ride with it. Finished
 * moves the nut group back, detaches the prop and returns it to the pool. Step just passes on to
 * the prop.
 */
using System.Linq;
using UnityEngine;

public enum ObstaclePropPlaceholderWaitType
{
	Unknown,
	DontWait,
	WaitUntil50,
	WaitUntil100
}

public class ObstaclePropPlaceholder : PropPlaceholder 
{
	public ObstaclePropType type;
	public ObstaclePropPlaceholderWaitType waitType;
	private ObstacleProp _prop = null;
	public bool disableDeath = false;
	public bool doesMove = false;
	public ObstaclePropMoveSpeed moveSpeed = ObstaclePropMoveSpeed.Unknown;
	public ObstacleProp[] allowedProps;
	
	private NutLocatorGroup _nutLocatorGroup = null;
	private ObstacleGroup _obstacleGroupThisBelongsTo;
	public ObstacleSubGroup obstacleSubGroup { get; private set; }

	// SFX
	public bool setMinX = false;
	public float minX;
	public bool setMaxX = false;
	public float maxX;
	
	//===================
	// GIZMOS
	//===================
	private Vector3 _gizmoOffset = Vector3.zero;
	public Vector3 gizmoOffset { get { return _gizmoOffset; } set { _gizmoOffset = value; } }
	
	public ObstacleProp prop { get { return  _prop; } }
	public ObstacleGroup obstacleGroupThisBelongsTo { get { return  _obstacleGroupThisBelongsTo; } }

	public bool canMirror { get; private set; }

	private void Init () {
		// Null entries are dropped so the random pick below never lands on an empty slot.
		allowedProps = allowedProps.Where(p => p != null).ToArray ();
		_nutLocatorGroup = GetComponentInChildren <NutLocatorGroup>();
		_obstacleGroupThisBelongsTo = FindFirstObstacleGroupAbove ();
    obstacleSubGroup = this.GetComponentAbove <ObstacleSubGroup>();
		_gizmoOffset = Vector3.zero;
		// Only slots whose direct parent is a group or subgroup are mirrored by ObstacleGroup.
		canMirror =	(null != parent.GetComponent (typeof(ObstacleGroup))) || (null != parent.GetComponent (typeof(ObstacleSubGroup)));
	}

	private void Start () {
		Init ();
	}

	public override void OnChunkSpawned (Chunk chunk) {
		base.OnChunkSpawned (chunk);
	}

  public override void PrepareForUse () {
		base.PrepareForUse ();

		// get prop from pool
		if (allowedProps.Length > 0) {
			int whichAllowedProp = Random.Range(0, allowedProps.Length);
			ObstacleProp allowedProp = allowedProps[whichAllowedProp];
			int allowedPropId = allowedProp.id;
			_prop = ObstaclePropPool.instance.FindObstacleProp(allowedPropId);
		} else {
			_prop = ObstaclePropPool.instance.FindObstacleProp (type, doesMove);
		}

		if (null != _prop) {
			_prop.placeholder = this;
			_prop.parent = this.theTransform;
			_prop.localPosition = Vector3.zero;
			_prop.localRotation = Quaternion.identity;
			// Stays 0 unless the slot moves and uses one of the listed speeds, so Unknown or
			// static slots give a still prop.
			float propMoveSpeed = 0f;
			if (doesMove) {
				switch(moveSpeed) {
					case ObstaclePropMoveSpeed.Slow:
					case ObstaclePropMoveSpeed.Fast:
					case ObstaclePropMoveSpeed.Train:
					case ObstaclePropMoveSpeed.MovingAwayMedium:
					case ObstaclePropMoveSpeed.MovingAwayFast:
					case ObstaclePropMoveSpeed.MovingTowardsMedium:
					case ObstaclePropMoveSpeed.MovingTowardsFast: {
						propMoveSpeed = MoveSpeeds.instance.GetSpeed(moveSpeed);
					} break;
				}
			}
			_prop.moveSpeed = propMoveSpeed;

			// Called after the placeholder and speed are set, because the prop reads both in its
			// PrepareForUse.
			_prop.PrepareForUse ();
			
			if (null != _nutLocatorGroup) {
				Vector3 localPosition = _nutLocatorGroup.localPosition;
				
				// Keeps the same local offset, now measured from the prop.
				_nutLocatorGroup.parent = _prop.theTransform;
				_nutLocatorGroup.localPosition = localPosition;
			}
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
      if (null != _nutLocatorGroup) {
        Vector3 localPosition = _nutLocatorGroup.localPosition;

        // Pulled back before the prop returns to the pool so the nut group is not carried off with
        // it.
        _nutLocatorGroup.parent = this.theTransform;
        _nutLocatorGroup.localPosition = localPosition;
      }
      
      _prop.placeholder = null;
      _prop.Finished ();
			ObstaclePropPool.instance.ReturnProp (_prop);
		}
		
		_prop = null;
	}

  private ObstacleGroup FindFirstObstacleGroupAbove () {
		return this.GetComponentAbove <ObstacleGroup>();
	}
}
