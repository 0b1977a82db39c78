/*
 * DeviceFB with nothing added; FBManager creates it under UNITY_IPHONE, so the inherited
 * FacebookAndroid calls apply there too.
 */
using Prime31;
using UnityEngine;

public class iOSFB : DeviceFB
{
}
