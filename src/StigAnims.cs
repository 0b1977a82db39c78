using UnityEngine;

/// <summary>
/// The animation that moves the away car around the track (its save-me poses and the AI boxes'
/// moves).
/// </summary>
public class StigAnims : MyMonoBehaviour
{
	private static StigAnims _instance;
	public static StigAnims instance
	{
		get { return _instance; }
	}

	public Animation theAnimation
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake();

		_instance = this;
		theAnimation = animation;
	}
}
