/*
 * An obstacle borrowed from the pool and driven by its placeholder. Awake caches colliders,
 * triggers and an optional animator, and Start measures the combined collider bounds and the
 * forward axis. PrepareForUse runs after the placeholder has set this prop's placeholder and
 * speed; it re-arms the one-shot sound and animation flags, computes the base velocity and enables
 * or disables death triggers. Step moves the prop, clamps x to the placeholder's limits, starts
 * falling-car animations and plays each sound once per use. Finished zeroes the speed and turns
 * the animator off.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public enum ObstaclePropType
{
	Unknown,
	Keys,
	Slick,
	Copter,
	Train,
	NoTrispin_Canary,
	NoTrispin_Squish,
	TrafficCar,
	TrafficVan,
	TrafficTaxi,
	TrafficLimo,
	NonInteractiveCrossing,
	FallingCar,
	FallingCarSideways,
	CruiseMissile,
	Bouncer,
	DinoEgg,
	EvilBatteryFan,
	Big,
	BigCrossing,
	Duck,
	DuckJump,
	Caravan,
	TrafficCarSideways,
	TrafficVanSideways,
	Ramp
}

public class ObstacleProp : Prop 
{
	public ObstaclePropType type;
	/// <summary>
	/// Read by the pool: a type lookup that asks for a mover only accepts props with this set.
	/// </summary>
	public bool canMove;
	/// <summary>
	/// When set, each use disables the death triggers that sit ahead of the prop's origin in z.
	/// </summary>
	public bool disableFarDeath;

	private float _moveSpeed;

	public ParticleSystem fallHitGroundEffect;

	private Collider[] _colliders;
	private Bounds _localColliderBounds;
	private Trigger[] _triggers;
	private int _numTriggers;
	private Vector3 _at;
	private Vector3 _baseVelocity;
	private ObstaclePropPlaceholder _placeholder;
	private bool _canTriggerSfx1;
	/// <summary>
	/// _canTriggerSfx1 is shared by the x-limit stop sound in Step and the horn or crossing sounds
	/// in CheckForSfx, so whichever fires first uses up the other for that use.
	/// </summary>
	private bool _canTriggerSfx2;
	private Animator _animator;
	private bool _canStartAnim;
	private int _resetHash;
	private int _goHash;

	public float moveSpeed { set { _moveSpeed = value; } }
	/// <summary>
	/// Offsets from the prop's origin in world axes, measured once in Start; ObstacleGroup adds
	/// maxLocalZ to find the far edge.
	/// </summary>
	public float minLocalZ { get { return _localColliderBounds.min.z; } }
	public float maxLocalZ { get { return _localColliderBounds.max.z; } }
	public ObstaclePropPlaceholder placeholder { get { return _placeholder; } set { _placeholder = value; } }

	protected override void Awake ()
	{
		base.Awake ();
		
		_colliders = GetComponentsInChildren <Collider>();
		_triggers = GetComponentsInChildren <Trigger>();
		_numTriggers = _triggers.Length;
		_animator = GetComponentInChildren <Animator>(); // animator is optional
		// The parameter names are hashed once here rather than on each trigger.
		_resetHash = Animator.StringToHash("reset");
		_goHash = Animator.StringToHash("go");
	}

  private void Start () {
		// The first collider seeds the bounds, and each later one widens them by its min and max
		// corners. With no colliders the bounds stay zero-sized at the origin.
		_localColliderBounds = new Bounds();
		foreach (Collider collider in _colliders) {
			Bounds colliderBounds = collider.bounds;
			colliderBounds.center -= theTransform.position; // make bounds local
			
			if (collider == _colliders.First()) {
				_localColliderBounds = colliderBounds;
			} else {
				_localColliderBounds.Encapsulate(colliderBounds.min);
				_localColliderBounds.Encapsulate(colliderBounds.max);
			}
		}
		
		// Forward turned into local space is the local z axis. The placeholder resets the prop's
		// local rotation to identity, so moving localPosition along this axis moves the prop along
		// its own facing.
		_at = theTransform.InverseTransformDirection(theTransform.forward);
		
    // The animator stays off until PrepareForUse turns it on with a reset trigger.
    if (null != _animator) {
      _animator.enabled = false;
    }
	}

  /// <summary>
  /// Draws each collider's world bounds in the editor, coloured by trigger type: red for death,
  /// yellow for bounce, cyan for duck or a plain collider. Other types keep the previous colour.
  /// </summary>
  private void OnDrawGizmos () {
		if (_colliders != null) {
			Gizmos.matrix = Matrix4x4.identity;
			foreach (Collider collider in _colliders) {
				Trigger triggerComponent = collider.GetComponent <Trigger>();
				if (null == triggerComponent) {
					Gizmos.color = Color.cyan;
				} else if (triggerComponent.type == TriggerType.Death) {
					Gizmos.color = Color.red;
				} else if (triggerComponent.type == TriggerType.Bounce) {
					Gizmos.color = Color.yellow;
				} else if (triggerComponent.type == TriggerType.Duck) {
					Gizmos.color = Color.cyan;
				}
			
				Vector3 localPosition = collider.bounds.center;
				Vector3 localSize = collider.bounds.size;
				
        Gizmos.DrawWireCube(localPosition, localSize);
			}
		}
	}

  public override void PrepareForUse () {
		base.PrepareForUse ();

		_canTriggerSfx1 = true;
		_canTriggerSfx2 = true;
		_canStartAnim = true;
		
		// Computed once per use, so the speed must be set before this call. Step scales the result
		// by the chunk speed each frame.
		_baseVelocity = _at * _moveSpeed;

		for (int i = 0; i < _numTriggers; ++i) {
			Trigger trigger = _triggers [i];

			if (trigger.type == TriggerType.Death) {
				// _placeholder must already be set. A placeholder with disableDeath turns off
				// every death trigger.
				if (_placeholder.disableDeath) {
					trigger.boxCollider.enabled = false;
				} else if (disableFarDeath) {
					// Check if trigger is in front of prop. If so, disable its trigger.
					float z = trigger.position.z - this.position.z;
					if (z > 0f) {
						trigger.boxCollider.enabled = false;
					} else {
						trigger.boxCollider.enabled = true;
					}
				} else {
					trigger.boxCollider.enabled = true;
				}
			}
		}

    if (null != _animator) {
      _animator.enabled = true;
      _animator.SetTrigger(_resetHash);
    }
	}

  public override void Finished () {
		base.Finished ();

		_moveSpeed = 0f;

    if (null != _animator) {
      _animator.enabled = false;
    }
	}

  public override void Step (float deltaTime) {
		base.Step (deltaTime);

    if (null != _animator) {
			// A falling car starts its drop on the first step in which its z is below 50. In
			// shuttle mode the flag is still cleared, so that use never drops.
			if (type == ObstaclePropType.FallingCar || type == ObstaclePropType.FallingCarSideways) {
				if (_canStartAnim) {
					if (theTransform.position.z < 50f) {
						if (!Shuttle.instance.isActive) {
							_animator.SetTrigger(_goHash);
						}
						_canStartAnim = false;
					}
				}
			}
    }

		//===================
		// MOVEMENT
		//===================

		if (_moveSpeed > 0f) {
			// Moves in parent space. moveSpeed 2, chunk speed 10 and deltaTime 0.02 add 0.4 along
			// local z.
			Vector3 localPosition = theTransform.localPosition;
			Vector3 velocity = _baseVelocity * ChunkManager.instance.speed;
			localPosition += deltaTime * velocity;
			theTransform.localPosition = localPosition;
			
			// Constrain x if necessary
			if ( _placeholder.setMinX || _placeholder.setMaxX ) {
				float chunkX = ChunkManager.instance.chunkX;
				
				Vector3 position = theTransform.position;
				
				if ( _placeholder.setMinX ) {
					float minX = _placeholder.minX + chunkX;
					if (position.x < minX) {
						position.x = minX;
					}
					
					// More SFX!
					if (_canTriggerSfx1) {
						if (position.x < (minX + 20f)) {
							SfxController.instance.PlayOneShot(AudioClipId.TrafficBigStop);
							_canTriggerSfx1 = false;
						}
					}
				}
				
				if ( _placeholder.setMaxX ) {
					float maxX = _placeholder.maxX + chunkX;
					if (position.x > maxX) {
						position.x = maxX;
					}
					
					// More SFX!
					if (_canTriggerSfx1) {
						if (position.x > (maxX - 20f)) {
							SfxController.instance.PlayOneShot(AudioClipId.TrafficBigStop);
							_canTriggerSfx1 = false;
						}
					}
				}

				theTransform.position = position;
			}
		}
		
		//===================
		// SFX
		//===================
		
		CheckForSfx();
	}

  private void CheckForSfx () {
		Vector3 position = theTransform.position;
		Vector3 forward = theTransform.forward;
		
		bool isShuttle = Shuttle.instance.isActive;
		
		// close to you?
		bool isCloseToYou = Mathf.Approximately(position.x, 0f);
		
		switch (type) {
			case ObstaclePropType.Train:
				// Sounds once as the train nears x 0 from its side: heading +x it plays after
				// passing -10, and heading -x after passing 10.
				if (_canTriggerSfx1 && _placeholder.doesMove) {
					if (forward.x > 0f) {
						if (position.x > -10f) {
							SfxController.instance.PlayOneShot(AudioClipId.TrainOnCrossroads);
							_canTriggerSfx1 = false;
						}
					} else {
						if (position.x < 10f) {
							SfxController.instance.PlayOneShot(AudioClipId.TrainOnCrossroads);
							_canTriggerSfx1 = false;
						}
					}
				}
				break;
			
			case ObstaclePropType.TrafficCar:
			case ObstaclePropType.TrafficVan:
			case ObstaclePropType.TrafficTaxi:
			case ObstaclePropType.TrafficLimo:
				// The horn sounds either when the vehicle comes towards the player within z (0,
				// 40) or when it moves away from behind. In both cases x must be centred on 0.
				if (_canTriggerSfx1 && _placeholder.doesMove && !isShuttle) {
					if ( (forward.z < 0f) && (position.z > 0f) && (position.z < 40f) && isCloseToYou ) {
						SfxController.instance.PlayOneShot(AudioClipId.TrafficSmallHorn);
						_canTriggerSfx1 = false;
					} else if ( (forward.z > 0f) && (position.z < 0f) && isCloseToYou ) {
						// starting by the side?
						SfxController.instance.PlayOneShot(AudioClipId.TrafficSmallHorn);
						_canTriggerSfx1 = false;
					}
				}
				
				// sfx 2
				if (_canTriggerSfx2 && _placeholder.doesMove && !isShuttle && (forward.z < 0f) && (position.z > 0f) && (position.z < 40f) ) {
					SfxController.instance.PlayOneShot(AudioClipId.TrafficSmallRushPast);
					_canTriggerSfx2 = false;
				}
				break;
			
			case ObstaclePropType.Big:
				if (_canTriggerSfx1 && _placeholder.doesMove && !isShuttle) {
					// Same rules as small traffic, except that the approaching horn window reaches
					// 50.
					if ( (forward.z < 0f) && (position.z > 0f) && (position.z < 50f) && isCloseToYou ) {
						SfxController.instance.PlayOneShot(AudioClipId.TrafficBigHorn);
						_canTriggerSfx1 = false;
					} else if ( (forward.z > 0f) && (position.z < 0f) && isCloseToYou ) {
						// starting by the side?
						SfxController.instance.PlayOneShot(AudioClipId.TrafficBigHorn);
						_canTriggerSfx1 = false;
					}
				}

				// sfx 2
				if (_canTriggerSfx2 && _placeholder.doesMove && !isShuttle && (forward.z < 0f) && (position.z > 0f) && (position.z < 40f) ) {
					SfxController.instance.PlayOneShot(AudioClipId.TrafficBigRushPast);
					_canTriggerSfx2 = false;
				}
				break;
			
			case ObstaclePropType.NonInteractiveCrossing:
				// The horn sounds once the vehicle has crossed x 0 in its direction of travel,
				// within 30 units in z.
				if (_canTriggerSfx1 && !isShuttle && (position.z < 30f) ) {
					if (forward.x > 0f) { // moving to the right?
						if (position.x > 0f) {
							SfxController.instance.PlayOneShot(AudioClipId.TrafficSmallHorn);
							_canTriggerSfx1 = false;
						}
					} else { // moving to the left
						if (position.x < 0f) {
							SfxController.instance.PlayOneShot(AudioClipId.TrafficSmallHorn);
							_canTriggerSfx1 = false;
						}
					}
				}
				break;
			
			// This type plays no sound.
			case ObstaclePropType.BigCrossing:
				break;
		}
	}
	
	//===================
	// ANIMATION
	//===================

	// called by animations
	private void FallingPropHitGround () {
		SfxController.instance.PlayOneShot(AudioClipId.FallingCarHitGround);
		
		fallHitGroundEffect.Play ();
		
		// The coroutine keeps moving the effect each frame until the particle system stops
		// playing.
		StartCoroutine ("AdjustParticleSystemPosition");
	}
	
	private IEnumerator AdjustParticleSystemPosition () {
		while (fallHitGroundEffect.isPlaying) {
			Vector3 cPosition = CurveController.instance.CalcWorldPosition (transform.position);
			fallHitGroundEffect.transform.position = cPosition;
			
			yield return null;
		}
	}
}
