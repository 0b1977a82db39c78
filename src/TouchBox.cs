using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A touch area: a rectangle of size, centred on offset, in the object's local space (so it moves
/// and scales with the object). MyInput gives it every touch that begins inside it while it is
/// enabled, active and in the current input layer. It keeps that touch (onTouchActive each frame)
/// until the finger lifts inside it (onTouchEnded), or the touch is lost: the finger leaves the
/// area, the box is disabled or leaves the current layer, input is disabled, or the engine cancels
/// the touch (onTouchAborted). Boxes do not block each other: overlapping boxes all get the touch.
/// </summary>
public class TouchBox : MonoBehaviour
{
	// Events
	public Action<TouchBox, MyTouch> onTouchBegan;
	public Action<TouchBox, MyTouch> onTouchActive;
	public Action<TouchBox, MyTouch> onTouchEnded;
	public Action<TouchBox, MyTouch> onTouchAborted;

	// Attributes
	public Vector2 size;
	public Vector2 offset;
	public InputLayer layer = InputLayer.UI;
	// The camera that renders this box. When none is assigned, the first orthographic camera
	// whose culling mask includes this object's layer is used.
	public new Camera camera;

	// Member data
	static List<TouchBox> _all = new List<TouchBox>();
	MyTouch _touch;

	// Properties
	/// <summary>
	/// The touch this box holds, or null.
	/// </summary>
	public MyTouch touch
	{
		get
		{
			return _touch;
		}
	}

	/// <summary>
	/// Every TouchBox that has woken and is not destroyed, for MyInput.
	/// </summary>
	public static List<TouchBox> all
	{
		get
		{
			return _all;
		}
	}

	void Awake()
	{
		_all.Add(this);
	}

	void OnDestroy()
	{
		_all.Remove(this);
	}

	public bool IsTouchable(InputLayer currentLayer)
	{
		return enabled && gameObject.activeInHierarchy && layer == currentLayer;
	}

	/// <summary>
	/// Whether a screen point (pixels) falls inside the box, through its camera's projection.
	/// </summary>
	public bool Contains(Vector2 screenPosition)
	{
		if (camera == null)
		{
			camera = Helper.FindFirstOrthoCameraThatRendersLayer(gameObject.layer);

			if (camera == null)
			{
				return false;
			}
		}

		Vector3 point = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0f));

		Transform t = transform;
		Vector3 scale = t.lossyScale;
		Vector3 centre = t.position;
		centre.x += offset.x * scale.x;
		centre.y += offset.y * scale.y;
		float halfWidth = Mathf.Abs(size.x * scale.x) * 0.5f;
		float halfHeight = Mathf.Abs(size.y * scale.y) * 0.5f;

		return Mathf.Abs(point.x - centre.x) <= halfWidth && Mathf.Abs(point.y - centre.y) <= halfHeight;
	}

	public void TouchBegan(MyTouch touch)
	{
		_touch = touch;
		if (onTouchBegan != null)
		{
			onTouchBegan(this, touch);
		}
	}

	public void TouchActive(MyTouch touch)
	{
		if (onTouchActive != null)
		{
			onTouchActive(this, touch);
		}
	}

	public void TouchEnded(MyTouch touch)
	{
		_touch = null;
		if (onTouchEnded != null)
		{
			onTouchEnded(this, touch);
		}
	}

	public void TouchAborted(MyTouch touch)
	{
		_touch = null;
		if (onTouchAborted != null)
		{
			onTouchAborted(this, touch);
		}
	}
}
