using UnityEngine;
using FuseMisc;

#if UNITY_ANDROID
public class Amazon : MonoBehaviour
{
    
}
#endif
