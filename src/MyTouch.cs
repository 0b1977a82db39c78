using UnityEngine;

/// <summary>
/// One finger on the screen as MyInput hands it to TouchBoxes. The same object follows the finger
/// from Began to Ended, so a box can keep it while the touch is held.
/// </summary>
public class MyTouch
{
	public int fingerId;
	// Screen position in pixels, origin bottom left.
	public Vector2 position;
	public TouchPhase phase;
}
