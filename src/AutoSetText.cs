using UnityEngine;

/// <summary>
/// Tags a SpriteMeshGlyphExt with the string table key of its fixed text. UI fills every one of
/// them, hidden ones included, with Text.Get(textId) at start.
/// </summary>
public class AutoSetText : MonoBehaviour
{
	public string textId;
}
