/*
 * Component holding only a logging flag, set in the inspector.
 */
using UnityEngine;

public class FuseSDK_Unibill_Android : MonoBehaviour
{
	public bool logging;
}
