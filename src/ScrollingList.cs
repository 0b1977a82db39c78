using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Support;

public enum ScrollingListOrientation
{
	Vertical,
	Horizontal
}

/// <summary>
/// Base for a touch-dragged list of items laid out end to end under one "Items" child; subclasses
/// fix the item type.
/// </summary>
public abstract class ScrollingList<T> : MonoBehaviour where T : ScrollingListItem
{
	public ScrollingListOrientation orientation;
	[Watch] private bool isOrientationVertical { get { return orientation == ScrollingListOrientation.Vertical; } }
	public Transform centreOfScreen;

	protected Camera _camera;
	protected TouchBox _touchBox;
	[Watch] Vector2 _screenSize;

	[Watch] float _screenAspect;
	public float cameraWidth = UI.WIDTH;
	protected List<T> _items;
	Transform _itemsRoot;

	/// <summary>
	/// Total extent of all items along the scroll axis, always positive.
	/// </summary>
	[Watch] float _listSize;
	/// <summary>
	/// Scroll limits for the items root's local position on the scroll axis; Refresh recomputes
	/// them.
	/// </summary>
	[Watch] float _min;
	[Watch] float _max;
	[Watch] bool _dragActive;
	
	[Watch] Vector2 _initialTouchPosition = Vector2.zero;
	[Watch] Vector3 _initialItemsRootPosition = Vector3.zero;
	/// <summary>
	/// Seconds taken to slide back inside the limits after a drag ends past them.
	/// </summary>
	public float springReturnTime = 0.25f;
	/// <summary>
	/// Drag scale reached when the overshoot equals a full screen span; 1 would give no resistance.
	/// </summary>
	public float springDragFactor = 0.3f;
	

	protected virtual void Awake()
	{
		// find camera
		_camera = GetComponentInChildren<Camera>();

		// find the touch box
		_touchBox = GetComponentInChildren<TouchBox>();
		// The list only moves through these touch box events, so a TouchBox child is required.
		_touchBox.onTouchBegan += OnTouchBegan;
		_touchBox.onTouchActive += OnTouchActive;
		_touchBox.onTouchEnded += OnTouchEnded;
		_touchBox.onTouchAborted += OnTouchAborted;

		// create items root
		_items = new List<T>();
		GameObject itemsRootGameObject = new GameObject("Items");
		_itemsRoot = itemsRootGameObject.transform;
		_itemsRoot.parent = transform;
		_itemsRoot.localPosition = Vector3.zero;

		// compute camera aspect ratio
		float w = Screen.width;
		float h = Screen.height;
		_screenAspect = w / h;

		// Layout assumes a screen 2048 units tall; width follows the aspect, e.g. 4:3 gives 2048 *
		// 1.333 = 2730.7.
		float fixedSize = UI.HEIGHT;
		float width = fixedSize * _screenAspect;
		
		// On narrow screens the smaller width wins, e.g. 3:4 gives 1536 vs 1536, while 16:9 keeps
		// 1536 of 3640.9.
		cameraWidth = Mathf.Min(cameraWidth, width);	// halt the camera at a fixed aspect ratio

		// store screen size
		_screenSize = new Vector2(w, h);
		
		float offsetx = _camera.transform.position.x - centreOfScreen.position.x;
		float offsety = _camera.transform.position.y - centreOfScreen.position.y;

		// adjust camera rect
		Rect r = _camera.rect;

		// Turns the camera's horizontal offset into a normalized viewport rect so it only covers
		// cameraWidth of the screen; with no offset xMin = 0.5 - cameraWidth / width / 2.
		float z = offsetx - cameraWidth / 2;
		z /= width;
		z += 0.5f;
		r.xMin = z;
		r.xMax = r.xMin + cameraWidth / width;

		// Same mapping vertically, using the 2048 reference height and the orthographic size.
		z = offsety - _camera.orthographicSize;
		z /= UI.HEIGHT;
		z += 0.5f;
		r.yMin = z;
		r.yMax = r.yMin + 2 * _camera.orthographicSize / UI.HEIGHT;
		
		_camera.rect = r;
	}

	void OnEnable()
	{
		_dragActive = false;
	}

	void OnDisable()
	{
		_dragActive = false;
	}

	void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.identity;

		Gizmos.color = Color.blue;
		Vector3 a = new Vector3(50, 0, 0);
		Gizmos.DrawLine(transform.position - a, transform.position + a);
		a = new Vector3(0, 50, 0);
		Gizmos.DrawLine(transform.position - a, transform.position + a);

		Camera camera = GetComponentInChildren<Camera>();
		if (null != camera)
		{
			Gizmos.color = Color.white;
			Vector2 pos = (Vector2)camera.transform.position;
			Vector3 size;
			size.y = 2 * camera.orthographicSize;
			size.x = cameraWidth;
			size.z = 1;
			Gizmos.DrawWireCube(pos, size);

			Gizmos.color = new Color(1, 1, 1, 0.1f);
			Gizmos.DrawCube(pos, size);
		}
	}

	[Watch]
	public int GetNumItems()
	{
		return _items.Count;
	}
	
	public T GetItem(int index)
	{
		return _items[index];
	}
	
	public void Add(T item)
	{
		_items.Add(item);
		item.transform.parent = _itemsRoot;
		item.transform.localPosition = Vector3.zero;
		item.listRefreshRequired += Refresh;
	}

	public void Insert(int index, T item)
	{
		_items.Insert(index, item);
		item.transform.parent = _itemsRoot;
		item.transform.localPosition = Vector3.zero;
		item.listRefreshRequired += Refresh;
	}

	public void Remove(T item)
	{
		_items.Remove(item);
		item.transform.parent = null;
		item.transform.localPosition = Vector3.zero;
		item.listRefreshRequired -= Refresh;
	}

	#region GoTo

	/// <summary>
	/// Offset is the summed size of all items before the target; if the target is absent it is the
	/// whole list size.
	/// </summary>
	public void GoTo(T targetItem)
	{
		// compute offset
		int n = _items.Count;
		float offset = 0;
		for (int i = 0; i < n; ++i)
		{
			T item = _items[i];
			if (item == targetItem)
				break;
			offset += item.GetSize();
		}

		// lerp to it
		StartCoroutine("GoToCR", offset);
	}

	/// <summary>
	/// Runs for a fixed 30 frames regardless of frame time; the target is clamped so it never
	/// leaves the limits.
	/// </summary>
	IEnumerator GoToCR(float offset)
	{
		float t = 0;
		
		float from;
		float to;
		if( isOrientationVertical )
		{
			from = _itemsRoot.transform.localPosition.y;
			to = Mathf.Clamp( offset, _min, _max );
		}
		else
		{
			from = _itemsRoot.transform.localPosition.x;
			// Horizontal items extend in +x, so the root moves negative to bring later items in.
			to = Mathf.Clamp( -offset, _min, _max );
		}
		
		// Each pass steps t first, so the last one sets the end position (SmoothStep clamps t to 1).
		while( t < 1 )
		{
			t += 1.0f / 30;
			float pos = Mathf.SmoothStep( from, to, t );
			if( isOrientationVertical )
			{
				_itemsRoot.transform.SetLocalPositionY(pos);
			}
			else
			{
				_itemsRoot.transform.SetLocalPositionX(pos);
			}
			yield return null;
		}
	}
	#endregion

	// ATM coordinates use MyUI screen space (origin is centred in the middle, +y up)
	public void Refresh()
	{
		// refresh positions
		int n = _items.Count;
		float offset = 0;
		for (int i = 0; i < n; ++i)
		{
			T item = _items[i];

			// refresh the item
			item.Refresh();

			// move it to the right place
			float size = item.GetSize();
			Vector3 pos = Vector3.zero;
			if (isOrientationVertical)
			{
				pos.y = offset;
				// Vertical items stack downward, horizontal ones rightward.
				offset -= size;
			}
			else
			{
				pos.x = offset;
				offset += size;
			}
			item.transform.localPosition = pos;
		}

		// store overall height
		_listSize = Mathf.Abs(offset);
		
		if( isOrientationVertical )
		{
			// compute new limits
			offset = _camera.transform.localPosition.y - _camera.orthographicSize; // (0, 0) is at middle of screen window, (-window-height/2, +window-height/2)
			_min = 0;
			// The list can scroll only as far as its length exceeds the visible span; a short list
			// gets _max 0 and cannot move.
			_max = Mathf.Max(0, _listSize + offset);
			
			// drag clamp
			if (_itemsRoot.transform.localPosition.y < _min)
			{
				_itemsRoot.transform.SetLocalPositionY(_min);
			}
			else if (_itemsRoot.transform.localPosition.y > _max)
			{
				_itemsRoot.transform.SetLocalPositionY(_max);
			}
		}
		else
		{
			// compute new limits
			offset = _camera.transform.localPosition.x + cameraWidth * 0.5f; // (0, 0) is at middle of screen window, (-window-height/2, +window-height/2)
			// Mirror of the vertical rule: the root can go negative by the overflow of the list
			// past the camera's right edge.
			_min = Mathf.Min(0, -_listSize + offset);
			_max = 0;
			
			// drag clamp
			if (_itemsRoot.transform.localPosition.x < _min)
			{
				_itemsRoot.transform.SetLocalPositionX(_min);
			}
			else if (_itemsRoot.transform.localPosition.x > _max)
			{
				_itemsRoot.transform.SetLocalPositionX(_max);
			}
		}
	}


	#region DRAG
	
	void DragBegan()
	{
		for (int i = 0, n = _items.Count; i < n; ++i)
		{
			_items[i].OnDragListBegan();
		}
	}

	void DragEnded()
	{
		for (int i = 0, n = _items.Count; i < n; ++i)
		{
			_items[i].OnDragListEnded();
		}
	}

	void OnTouchBegan(TouchBox touchBox, MyTouch touch)
	{
		// A new touch does not yet count as a drag; that waits for the first Moved phase.
		_dragActive = false;

		// store initial drag touch position normalized 0..1
		_initialTouchPosition.x = touch.position.x / _screenSize.x;
		_initialTouchPosition.y = touch.position.y / _screenSize.y;

		// store initial list contents position
		_initialItemsRootPosition = _itemsRoot.transform.localPosition;

		// stop any goto or spring animation
		StopCoroutine("GoToCR");
		StopCoroutine("SpringReturnCR");
	}

	/// <summary>
	/// Position is always recomputed from the start values, never accumulated, so repeated calls do
	/// not drift.
	/// </summary>
	void OnTouchActive(TouchBox touchBox, MyTouch touch)
	{
		// compute distance moved normalized 0..1
		Vector2 delta;
		delta.x = _initialTouchPosition.x - touch.position.x / _screenSize.x;
		delta.y = _initialTouchPosition.y - touch.position.y / _screenSize.y;
		
		// convert to delta in items root space
		float scale = isOrientationVertical ? UI.HEIGHT : (_screenAspect * UI.HEIGHT);


		// find current position
		float pos;
		if( isOrientationVertical )
		{
			pos = (_initialItemsRootPosition.y - scale * delta.y);

		}
		else
		{
			pos = (_initialItemsRootPosition.x - scale * delta.x);
		}

		// scrolling past the limits has reduced motion

		// deterimine if we are over the limits
		float over = 0;
		if (pos > _max)
		{
			over = Mathf.Abs(pos - _max);
		}
		else if (pos < _min)
		{
			over = Mathf.Abs(_min - pos);
		}

		// are we over the limits?
		if (over > 0)
		{
			// adjust our drag factor
			float fraction = Mathf.Clamp01(over / scale);
			float sqrtFraction = Mathf.Sqrt(fraction);
			// The reduced scale applies to the whole drag delta, not just the part past the limit.
			scale *= Mathf.Lerp(1, springDragFactor, sqrtFraction);

			// recompute final position
			if( isOrientationVertical )
			{
				pos = (_initialItemsRootPosition.y - scale * delta.y);

			}
			else
			{
				pos = (_initialItemsRootPosition.x - scale * delta.x);
			}
		}
		
		// set the position of the list
		if( isOrientationVertical )
		{
			_itemsRoot.SetLocalPositionY( pos );
		}
		else
		{
			_itemsRoot.SetLocalPositionX( pos );
		}

		// activate drag on the first touch move
		if (touch.phase == TouchPhase.Moved && ! _dragActive)
		{
			_dragActive = true;
			DragBegan();
		}
	}

	void OnTouchEnded(TouchBox touchBox, MyTouch touch)
	{
		TouchFinished();
	}

	void OnTouchAborted(TouchBox touchBox, MyTouch touch)
	{
		TouchFinished();
	}
	
	/// <summary>
	/// Spring return only follows a real drag; a plain tap leaves the position as it is.
	/// </summary>
	void TouchFinished()
	{
		_initialTouchPosition = Vector2.zero;
		if (_dragActive)
		{
			DragEnded();
			_dragActive = false;
		
			// handle over scroll
			StopCoroutine("SpringReturnCR");
			StartCoroutine("SpringReturnCR");
		}
	}

	IEnumerator SpringReturnCR()
	{
		// get start and end positions
		float p;
		if( orientation == ScrollingListOrientation.Vertical )
		{
			p = _itemsRoot.localPosition.y;
		}
		else
		{
			p = _itemsRoot.localPosition.x;
		}
		float start = p;
		float end;
		if (p > _max)
		{
			end = _max;
		}
		else if (p < _min)
		{
			end = _min;
		}
		else
		{
			// Already within limits, so nothing to animate.
			yield break;
		}

		// animate!
		float duration = springReturnTime;
		float time = 0;
		while (time < duration)
		{
			// sync to elapsed time
			time += Time.deltaTime;
			
			// prevent any overshoot
			float t = Mathf.Clamp01(time / duration);

			// compute 1D lerp between start and end positions
			p = Mathf.Lerp(start, end, t);

			// set local position relative to list parent
			if( orientation == ScrollingListOrientation.Vertical )
			{
				_itemsRoot.SetLocalPositionY( p );
			}
			else
			{
				_itemsRoot.SetLocalPositionX( p );
			}

			// yield
			yield return null;
		}
	}

	#endregion
}
