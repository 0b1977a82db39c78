using UnityEngine;

/// <summary>
/// The away car of the duel chunks. Its moves are played by StigAnims; the obstacle groups' AI
/// boxes read its position.
/// </summary>
public class StigCar : MyMonoBehaviour
{
	private static StigCar _instance;
	public static StigCar instance
	{
		get { return _instance; }
	}

	public CarGfx carGfx
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		base.Awake();

		_instance = this;
		carGfx = GetComponentInChildren<CarGfx>();
	}
}
