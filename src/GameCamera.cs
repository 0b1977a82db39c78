using UnityEngine;

/// <summary>
/// The camera that films the run. It keeps the pose it starts with and returns to it when the run
/// is reset after a save-me (HudTab sends "DoReset").
/// </summary>
public class GameCamera : MyMonoBehaviour
{
	private static GameCamera _instance;
	public static GameCamera instance
	{
		get { return _instance; }
	}

	Vector3 _startLocalPosition;
	Quaternion _startLocalRotation;

	protected override void Awake()
	{
		base.Awake();
		_instance = this;

		_startLocalPosition = localPosition;
		_startLocalRotation = localRotation;
	}

	/// <summary>
	/// Called through SendMessage. The camera has no easing of its own, so it is back at its start
	/// pose at once whether or not an immediate reset is asked for.
	/// </summary>
	void DoReset(bool immediate)
	{
		localPosition = _startLocalPosition;
		localRotation = _startLocalRotation;
	}
}
