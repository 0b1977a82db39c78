/*
 * Groups the obstacle props, nut groups, pickups and AI boxes under one object and runs them
 * together through a chunk's life. Awake caches the children. OnChunkSpawned can mirror them along
 * x and then passes the spawn on. PrepareForUse rolls per-run probabilities and prepares the
 * props, pickups and boxes. Step runs each frame and steps or finishes each child by its z.
 * Finished and the Remove methods end children early. _isActive is set by PrepareForUse and
 * cleared by Finished, and every Remove method does nothing while it is false.
 */
using UnityEngine;

public enum ObstacleGroupDifficulty
{
	Unknown,
	VeryEasy,
	Easy,
	Normal,
	Hard,
	VeryHard
}

public class ObstacleGroup : MyMonoBehaviour 
{
	public bool editorPriority;
	public ObstacleGroupDifficulty difficulty;
	public bool alwaysOn;
	/// <summary>
	/// When one of these is false, PrepareForUse leaves that run's probability as it was instead of
	/// re-rolling it.
	/// </summary>
	public bool useProbabilityOnNutRun1 = true;
	public bool useProbabilityOnNutRun2 = true;
	public bool useProbabilityOnNutRun3 = true;
	public bool canMirror;

	private ObstaclePropPlaceholder[] _obstaclePropPlaceholders;
	private int _numObstaclePropPlaceholders;
	private NutLocatorGroup[] _nutLocatorGroups;
	private int _numNutLocatorGroups;
	private PickupLocator[] _pickupLocators;
	private int _numPickupLocators;
	private StigAIBox[] _stigAIBoxes;
	private int _numStigAIBoxes;
	private bool _isActive;

	public float nutRun1Probability { get; private set; }
	public float nutRun2Probability { get; private set; }
	public float nutRun3Probability { get; private set; }

	public bool isActive { get { return  _isActive; } }

	protected override void Awake ()
	{
		base.Awake ();

		// Cached once, with the counts stored alongside. GetComponentsInChildren without
		// includeInactive skips inactive objects, so children activated later are not tracked.
		_obstaclePropPlaceholders = GetComponentsInChildren <ObstaclePropPlaceholder>();
		_numObstaclePropPlaceholders = _obstaclePropPlaceholders.Length;
		_nutLocatorGroups = GetComponentsInChildren <NutLocatorGroup>();
		_numNutLocatorGroups = _nutLocatorGroups.Length;
		_pickupLocators = GetComponentsInChildren <PickupLocator>();
		_numPickupLocators = _pickupLocators.Length;
		_stigAIBoxes = GetComponentsInChildren <StigAIBox>();
		_numStigAIBoxes = _stigAIBoxes.Length;
	}

	public void OnChunkSpawned (Chunk chunk, bool mirrorIfAble)
	{
		// Mirroring needs this group's flag, the caller's request and each child's own canMirror.
		// A flip negates local x, so 3.5 becomes -3.5.
		if (canMirror) {
			bool mirror = mirrorIfAble;
			
			if (mirror) {
				for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
					ObstaclePropPlaceholder placeholder = _obstaclePropPlaceholders [i];

					if (!placeholder.canMirror) {
						continue;
					}

					Vector3 localPosition = placeholder.localPosition;
					localPosition.x = -localPosition.x;
					placeholder.localPosition = localPosition;
				}

				for (int i = 0; i < _numNutLocatorGroups; ++i) {
					NutLocatorGroup nutLocatorGroup = _nutLocatorGroups [i];

					if (!nutLocatorGroup.canMirror) {
						continue;
					}

					Vector3 localPosition = nutLocatorGroup.localPosition;
					localPosition.x = -localPosition.x;
					nutLocatorGroup.localPosition = localPosition;
				}

				// HashSet.Add returns false for a parent already flipped. Several pickups under
				// one parent therefore cause a single flip, not an even number of flips that would
				// cancel out.
				var mirroredParents = new System.Collections.Generic.HashSet<Transform>();
				for (int i = 0; i < _numPickupLocators; ++i) {
					PickupLocator pickupLocator = _pickupLocators [i];

					if (!pickupLocator.canMirror || !mirroredParents.Add(pickupLocator.transform.parent)) {
						continue;
					}

					// Pickups are mirrored through their parent transform, once, so every pickup
					// sharing that parent flips along with it.
					Vector3 localPosition = pickupLocator.transform.parent.localPosition;
					localPosition.x = -localPosition.x;
					pickupLocator.transform.parent.localPosition = localPosition;
				}
			}
		}

		// Children are told of the spawn only after any flip has been applied.
		for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
			_obstaclePropPlaceholders [i].OnChunkSpawned (chunk);
		}
		for (int i = 0; i < _numNutLocatorGroups; ++i) {
			_nutLocatorGroups [i].OnChunkSpawned (chunk);
		}
		for (int i = 0; i < _numPickupLocators; ++i) {
			_pickupLocators [i].OnChunkSpawned (chunk);
		}
		for (int i = 0; i < _numStigAIBoxes; ++i) {
			_stigAIBoxes [i].OnChunkSpawned (chunk);
		}
	}

  public void PrepareForUse () {
		// Random.value lies in [0, 1]. A run that is switched off keeps its previous value, which
		// starts at 0.
		if (useProbabilityOnNutRun1) {
			nutRun1Probability = Random.value;
		}
		if (useProbabilityOnNutRun2) {
			nutRun2Probability = Random.value;
		}
		if (useProbabilityOnNutRun3) {
			nutRun3Probability = Random.value;
		}

		// Nut groups are left out here, because Step prepares them lazily once they come into
		// range.
		for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
			_obstaclePropPlaceholders [i].PrepareForUse ();
		}
		for (int i = 0; i < _numPickupLocators; ++i) {
			_pickupLocators [i].PrepareForUse ();
		}
		for (int i = 0; i < _numStigAIBoxes; ++i) {
			_stigAIBoxes [i].PrepareForUse ();
		}

		_isActive = true;
	}

  public void Step (float deltaTime) {
		// This is the group's own world z, used to hold back props that have a wait type.
		float chunkPositionZ = position.z;

		for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
			ObstaclePropPlaceholder placeholder = _obstaclePropPlaceholders [i];

			ObstacleProp prop = placeholder.prop;
			if (prop != null) {
				float propPositionZ = prop.position.z;

				// A waiting prop is neither stepped nor finished while the group is beyond its
				// mark. For example, with WaitUntil100 and the group at z 130 the prop is skipped,
				// and at 95 it steps.
				if ( (placeholder.waitType == ObstaclePropPlaceholderWaitType.WaitUntil50) && (chunkPositionZ > 50f) ) {
					continue;
				}
				if ( (placeholder.waitType == ObstaclePropPlaceholderWaitType.WaitUntil100) && (chunkPositionZ > 100f) ) {
					continue;
				}

				// Uses the prop's far edge. A prop at z -15 with maxLocalZ 4 reaches -11 and is
				// finished, while maxLocalZ 6 gives -9 and the prop keeps stepping.
				propPositionZ += prop.maxLocalZ;

				const float propFinishedWorldZThreshold = -10f;
				if (propPositionZ < propFinishedWorldZThreshold) {
					placeholder.Finished ();
				} else {
					placeholder.Step (deltaTime);
				}
			}
		}

		for (int i = 0; i < _numNutLocatorGroups; ++i) {
			NutLocatorGroup nutLocatorGroup = _nutLocatorGroups [i];

			// The far edge decides preparation. A group whose edge is at 120 waits, and at 100 it
			// is prepared.
			float nutLocatorPositionZ = nutLocatorGroup.position.z + nutLocatorGroup.maxLocalZ;

			const float prepareZThreshold = 110f;
			const float finishedZThreshold = -10f;

			// Nut groups are prepared lazily once their far edge comes within the (-10, 110)
			// window, and prepared only once while still in the NotYetPrepared state.
			if ( (nutLocatorGroup.state == NutLocatorGroupState.NotYetPrepared) && (nutLocatorPositionZ > finishedZThreshold) && (nutLocatorPositionZ < prepareZThreshold) ) {
				nutLocatorGroup.PrepareForUse ();
			}
			
			// Checked after the prepare step, so a group that PrepareForUse has just moved to
			// PreparedAndInUse is stepped in the same frame.
			if (nutLocatorGroup.state == NutLocatorGroupState.PreparedAndInUse) {
				if (nutLocatorPositionZ < finishedZThreshold) {
					nutLocatorGroup.Finished ();
				} else {
					nutLocatorGroup.Step (deltaTime);
				}
			}
		}

		for (int i = 0; i < _numPickupLocators; ++i) {
			PickupLocator pickupLocator = _pickupLocators [i];

			Pickup pickup = pickupLocator.pickup;
			if (pickup != null) {
				// Pickups are judged by the locator's origin, not by a far edge.
				float pickupPositionZ = pickupLocator.position.z;

				const float pickupFinishedWorldZThreshold = -10f;
				if (pickupPositionZ < pickupFinishedWorldZThreshold) {
					pickupLocator.Finished ();
				} else {
					pickupLocator.Step (deltaTime);
				}
			}
		}

		// StigCar.instance is read only when there is at least one box to check.
		if (_numStigAIBoxes > 0) {
			Vector3 stigCarPosition = StigCar.instance.position;
			for (int i = 0; i < _numStigAIBoxes; ++i) {
				_stigAIBoxes [i].CheckForStig (stigCarPosition.x, stigCarPosition.z);
			}
		}
	}

  public void Finished () {
		_isActive = false;

		for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
			_obstaclePropPlaceholders [i].Finished ();
		}
		for (int i = 0; i < _numNutLocatorGroups; ++i) {
			_nutLocatorGroups [i].Finished ();
		}
		for (int i = 0; i < _numPickupLocators; ++i) {
			_pickupLocators [i].Finished ();
		}
	}

	/// <summary>
	/// The bounds are exclusive, so a prop at exactly minZ or maxZ stays. When a removed
	/// placeholder has a subgroup, every prop, unfinished nut group and pickup in that subgroup
	/// goes too, whatever its z. For example, with range (20, 40), a prop at 30 in subgroup S also
	/// removes S's prop at 70.
	/// </summary>
	public void RemoveProps (float minZ, float maxZ) {
		if (_isActive) {
			for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
				ObstaclePropPlaceholder placeholder = _obstaclePropPlaceholders [i];

				if (placeholder.prop != null) {
					float z = placeholder.prop.position.z;
					if ( (z > minZ) && (z < maxZ) ) {
						placeholder.Finished ();

						if (null != placeholder.obstacleSubGroup) {
							RemoveProps (placeholder.obstacleSubGroup);
							RemoveNuts (placeholder.obstacleSubGroup);
							RemovePickups (placeholder.obstacleSubGroup);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Compares the nut group's origin z, not the far edge used in Step, and skips groups that are
	/// already Finished.
	/// </summary>
	public void RemoveNuts (float minZ, float maxZ) {
		if (_isActive) {
			for (int i = 0; i < _numNutLocatorGroups; ++i) {
				NutLocatorGroup nutLocatorGroup = _nutLocatorGroups [i];

				if (nutLocatorGroup.state != NutLocatorGroupState.Finished) {
					float z = nutLocatorGroup.position.z;
					if ( (z > minZ) && (z < maxZ) ) {
						nutLocatorGroup.Finished ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Compares the locator's origin z and only finishes locators that still hold a pickup.
	/// </summary>
	public void RemovePickups (float minZ, float maxZ) {
		if (_isActive) {
			for (int i = 0; i < _numPickupLocators; ++i) {
				PickupLocator pickupLocator = _pickupLocators [i];

				if (pickupLocator.pickup != null) {
					float z = pickupLocator.position.z;
					if ( (z > minZ) && (z < maxZ) ) {
						pickupLocator.Finished ();
					}
				}
			}
		}
	}

  /// <summary>
  /// Matches the subgroup by reference. Children with no subgroup hold null and never match the
  /// non-null subgroup that RemoveProps passes in.
  /// </summary>
  private void RemoveProps (ObstacleSubGroup obstacleSubGroup) {
		if (_isActive) {
			for (int i = 0; i < _numObstaclePropPlaceholders; ++i) {
				ObstaclePropPlaceholder placeholder = _obstaclePropPlaceholders [i];

				if ( (placeholder.prop != null) && (placeholder.obstacleSubGroup == obstacleSubGroup) ) {
					placeholder.Finished ();
				}
			}
		}
	}

	private void RemoveNuts (ObstacleSubGroup obstacleSubGroup) {
		if (_isActive) {
			for (int i = 0; i < _numNutLocatorGroups; ++i) {
				NutLocatorGroup nutLocatorGroup = _nutLocatorGroups [i];

				if (nutLocatorGroup.state != NutLocatorGroupState.Finished) {
					if (nutLocatorGroup.obstacleSubGroup == obstacleSubGroup) {
						nutLocatorGroup.Finished ();
					}
				}
			}
		}
	}

	private void RemovePickups (ObstacleSubGroup obstacleSubGroup) {
		if (_isActive) {
			for (int i = 0; i < _numPickupLocators; ++i) {
				PickupLocator pickupLocator = _pickupLocators [i];

				if (pickupLocator.pickup != null) {
					if (pickupLocator.obstacleSubGroup == obstacleSubGroup) {
						pickupLocator.Finished ();
					}
				}
			}
		}
	}
}
