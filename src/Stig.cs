using UnityEngine;

/// <summary>
/// The away car's duel, as the HUD sees it.
/// </summary>
public class Stig : MonoBehaviour
{
	private static Stig _instance;
	public static Stig instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// The warning to avoid the away car is pointless while the shuttle flies over it.
	/// </summary>
	public bool CanShowStigMessage()
	{
		return !Shuttle.instance.isActive;
	}
}
