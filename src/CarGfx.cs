using UnityEngine;

/// <summary>
/// A car's graphics: its three animations, the transforms they move and the wheels. The player
/// car and the away car each have one.
/// </summary>
public class CarGfx : MyMonoBehaviour
{
	/// <summary>
	/// Whole-vehicle moves (lane changes), posed at "Neutral" on reset.
	/// </summary>
	public Animation vehicleAnimation;
	public Animation chassisAnimation;
	public Animation helmetAnimation;

	/// <summary>
	/// Root of the car's graphics; PlayerCar tilts it on ramps.
	/// </summary>
	public Transform all;
	public Transform chassisPivot;
	/// <summary>
	/// Squashed in height while ducking.
	/// </summary>
	public Transform chassis;
	public Transform carBodyMeshAnchor;
	/// <summary>
	/// The wheel meshes hang under these and spin with them.
	/// </summary>
	public Transform[] wheelAnchors;
	/// <summary>
	/// Degrees a wheel turns for each unit of track that passes under the car.
	/// </summary>
	public float wheelSpinDegreesPerUnit = 160f;

	private float _chassisScaleY;
	private bool _isDucking;
	private float _duckTime;

	protected override void Awake()
	{
		base.Awake();

		_chassisScaleY = chassis.localScale.y;
	}

	/// <summary>
	/// Stops every animation, poses the vehicle at "Neutral" and stands the car up level.
	/// </summary>
	public void DoReset()
	{
		vehicleAnimation.Reset();
		vehicleAnimation.Sample("Neutral", 0f);
		chassisAnimation.Reset();
		helmetAnimation.Reset();

		all.localEulerAngles = Vector3.zero;

		_isDucking = false;
		_duckTime = 0f;
		SetChassisHeight(1f);
	}

	/// <summary>
	/// Turns the wheels by the distance the track moved this frame.
	/// </summary>
	public void StepWheelSpin()
	{
		float angle = ChunkManager.instance.speed * Time.deltaTime * wheelSpinDegreesPerUnit;
		for (int i = 0; i < wheelAnchors.Length; ++i)
		{
			wheelAnchors[i].Rotate(new Vector3(angle, 0f, 0f));
		}
	}

	/// <summary>
	/// Called every frame. duckNow starts a duck from the beginning of the curve, endDuck stands the
	/// car straight up again; otherwise a duck runs to the curve's last key. Returns the height
	/// factor, the curve's value clamped to 0..1 while ducking and exactly 1 when fully up.
	/// </summary>
	public float StepDuck(AnimationCurve duck, bool duckNow, bool endDuck)
	{
		if (endDuck)
		{
			_isDucking = false;
		}
		if (duckNow)
		{
			_isDucking = true;
			_duckTime = 0f;
		}

		float height = 1f;
		if (_isDucking)
		{
			_duckTime += Time.deltaTime;
			float duckDuration = duck.length > 0 ? duck[duck.length - 1].time : 0f;
			if (_duckTime < duckDuration)
			{
				height = Mathf.Clamp01(duck.Evaluate(_duckTime));
			}
			else
			{
				_isDucking = false;
			}
		}

		SetChassisHeight(height);
		return height;
	}

	public void BeginMoveLeftAnimations(bool shuttleActive)
	{
		if (shuttleActive)
		{
			vehicleAnimation.Play("ShuttleMoveLeft");
		}
		else
		{
			vehicleAnimation.Play("MoveLeft");
			helmetAnimation.Play("HelmetLookLeft");
			helmetAnimation.PlayQueued("HelmetRock");
		}
	}

	public void BeginMoveRightAnimations(bool shuttleActive)
	{
		if (shuttleActive)
		{
			vehicleAnimation.Play("ShuttleMoveRight");
		}
		else
		{
			vehicleAnimation.Play("MoveRight");
			helmetAnimation.Play("HelmetLookRight");
			helmetAnimation.PlayQueued("HelmetRock");
		}
	}

	private void SetChassisHeight(float factor)
	{
		Vector3 scale = chassis.localScale;
		scale.y = _chassisScaleY * factor;
		chassis.localScale = scale;
	}
}
