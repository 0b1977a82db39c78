using UnityEngine;

/// <summary>
/// iOS-specific implementation of the VGLSystem
/// </summary>
public class iOSVGL : VGLSystem
{
}
