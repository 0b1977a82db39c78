/*
 * Component holding only a logging flag, set in the inspector.
 */
using UnityEngine;

public class FuseSDK_Prime31StoreKit : MonoBehaviour
{
	public bool logging;
}
