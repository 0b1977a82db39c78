using UnityEngine;

/// <summary>
/// Editor-specific implementation of the VGLSystem
/// </summary>
public class EditorVGL : VGLSystem
{
    /// <summary>
    /// Inspector values for the editor implementation; VGLManager.Start removes this component at
    /// startup.
    /// </summary>
    public bool adAvailable = true;
    public int percentagePlayed = 100;
}
