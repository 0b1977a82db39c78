using UnityEngine;


public static class HdOrSd
{
	private static bool _isHd;

	static HdOrSd()
	{
		// Read once in the static constructor, so the value stays fixed for the rest of the run.
		_isHd = DeviceSpecific.hd;
	}

	/// <summary>
	/// is the device treated as high definition
	/// </summary>
	public static bool isHd { get { return _isHd; } }

	/// <summary>
	/// is the device treated as standard definition
	/// </summary>
	public static bool isSd { get { return !_isHd; } }
}
