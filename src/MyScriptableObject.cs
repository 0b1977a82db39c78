using UnityEngine;

/// <summary>
/// Base of the game's data assets. Subclasses override OnEnable (which runs when the asset is
/// loaded) and call base.OnEnable() first.
/// </summary>
public class MyScriptableObject : ScriptableObject
{
	protected virtual void OnEnable()
	{
	}
}
