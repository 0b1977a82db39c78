/*
 * Maps each obstacle prop move speed to a speed factor through an instance set in Awake. Values
 * not listed give 0.
 */
using UnityEngine;


public class MoveSpeeds : MonoBehaviour {
	
	private static MoveSpeeds _instance;
	public static MoveSpeeds instance {
		get {
			return _instance;
		}
	}

	private void Awake() {
		_instance = this;
	}

	public float GetSpeed(ObstaclePropMoveSpeed moveSpeed) {
		switch(moveSpeed) {
		case ObstaclePropMoveSpeed.Slow:
			return 0.3f;
		case ObstaclePropMoveSpeed.Fast:
			return 1f;
		case ObstaclePropMoveSpeed.Train:
			return 0.7f;
		case ObstaclePropMoveSpeed.MovingAwayMedium:
			return 0.3f;
		case ObstaclePropMoveSpeed.MovingAwayFast:
			return 0.4f;
		case ObstaclePropMoveSpeed.MovingTowardsMedium:
			return 1f;
		case ObstaclePropMoveSpeed.MovingTowardsFast:
			return 1.1f;
		}
		return 0;
	}
}
