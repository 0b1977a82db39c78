using Prime31;
using UnityEngine;

/// <summary>
/// Android back end that FBManager adds; all behaviour comes from DeviceFB.
/// </summary>
public class AndroidFB : DeviceFB
{
}
