using UnityEngine;

namespace Common.Support
{
	/// <summary>
	/// Empty component with no members of its own.
	/// </summary>
	public class UnityNotificationServicesControlPanel : MonoBehaviour
	{
	}
}
