// Stand-in for the Fuse SDK's scene component (FuseSDK), of which the game only reads and writes the logging switch.
using UnityEngine;

public class FuseSDK : MonoBehaviour
{
	public bool logging;
}
