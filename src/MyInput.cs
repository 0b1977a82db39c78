using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the engine's touches each frame and hands each finger, as one MyTouch kept from Began to
/// Ended, to the TouchBoxes under it in the current input layer (see TouchBox). Layers are pushed
/// and popped by popups and rewards; UI is the layer when none is pushed. A push or pop takes
/// effect at the start of the next frame's input, so a touch event of the old layer may still be
/// delivered in the frame of the change.
/// </summary>
public class MyInput : MonoBehaviour
{
	// Every touch read while input is enabled, after the boxes have had it (GameInput listens).
	public static Action<MyTouch> onTouch;

	private static MyInput _instance;
	public static MyInput instance { get { return _instance; } }

	// Member data
	Stack<InputLayer> _layers = new Stack<InputLayer>();
	InputLayer _currentLayer = InputLayer.UI;
	bool _inputDisabled;
	float _timeSinceLastTouch;
	Dictionary<int, MyTouch> _touches = new Dictionary<int, MyTouch>();
	List<int> _finished = new List<int>();
	List<TouchBox> _boxes = new List<TouchBox>();

	// Properties
	/// <summary>
	/// While true no touch reaches a box, and touches held by boxes are aborted.
	/// </summary>
	public bool inputDisabled
	{
		get { return _inputDisabled; }
		set { _inputDisabled = value; }
	}

	/// <summary>
	/// Unscaled seconds since a finger was last on the screen.
	/// </summary>
	public float timeSinceLastTouch
	{
		get { return _timeSinceLastTouch; }
	}

	public InputLayer currentLayer
	{
		get { return _currentLayer; }
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Each push must be matched by exactly one PopInputLayer.
	/// </summary>
	public void PushInputLayer(InputLayer layer)
	{
		_layers.Push(layer);
	}

	public void PopInputLayer()
	{
		if (_layers.Count > 0)
		{
			_layers.Pop();
		}
		else
		{
			Debug.LogWarning("PopInputLayer without a matching PushInputLayer");
		}
	}

	void Update()
	{
		// Layer changes made since the last frame take effect now.
		_currentLayer = _layers.Count > 0 ? _layers.Peek() : InputLayer.UI;

		int count = Input.touchCount;
		if (count > 0)
		{
			_timeSinceLastTouch = 0f;
		}
		else
		{
			_timeSinceLastTouch += Time.unscaledDeltaTime;
		}

		// Fingers not reported this frame are finished below unless seen again.
		_finished.Clear();
		_finished.AddRange(_touches.Keys);

		for (int i = 0; i < count; ++i)
		{
			Touch t = Input.GetTouch(i);
			MyTouch touch;
			_finished.Remove(t.fingerId);

			if (t.phase == TouchPhase.Began || !_touches.TryGetValue(t.fingerId, out touch))
			{
				// A new finger; an older touch under the same id that never ended is lost.
				if (_touches.TryGetValue(t.fingerId, out touch))
				{
					Abort(touch);
				}
				touch = new MyTouch();
				touch.fingerId = t.fingerId;
				_touches[t.fingerId] = touch;
			}

			touch.position = t.position;
			touch.phase = t.phase;
			UpdateTouch(touch);

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				_touches.Remove(t.fingerId);
			}
		}

		for (int i = 0; i < _finished.Count; ++i)
		{
			MyTouch touch = _touches[_finished[i]];
			_touches.Remove(_finished[i]);
			touch.phase = TouchPhase.Canceled;
			Abort(touch);
		}
	}

	void UpdateTouch(MyTouch touch)
	{
		// The boxes holding this touch: carry on, end or lose it.
		FindHolders(touch);
		for (int i = 0; i < _boxes.Count; ++i)
		{
			TouchBox box = _boxes[i];

			if (_inputDisabled || touch.phase == TouchPhase.Canceled || !box.IsTouchable(_currentLayer) || !box.Contains(touch.position))
			{
				box.TouchAborted(touch);
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				box.TouchEnded(touch);
			}
			else
			{
				box.TouchActive(touch);
			}
		}

		if (_inputDisabled)
		{
			return;
		}

		// A new touch goes to every box under it.
		if (touch.phase == TouchPhase.Began)
		{
			_boxes.Clear();
			List<TouchBox> all = TouchBox.all;
			for (int i = 0; i < all.Count; ++i)
			{
				TouchBox box = all[i];

				if (box.touch == null && box.IsTouchable(_currentLayer) && box.Contains(touch.position))
				{
					_boxes.Add(box);
				}
			}

			for (int i = 0; i < _boxes.Count; ++i)
			{
				TouchBox box = _boxes[i];

				// An earlier box's handler may have switched this one off.
				if (box != null && box.touch == null && box.IsTouchable(_currentLayer))
				{
					box.TouchBegan(touch);
				}
			}
		}

		if (onTouch != null)
		{
			onTouch(touch);
		}
	}

	void Abort(MyTouch touch)
	{
		FindHolders(touch);
		for (int i = 0; i < _boxes.Count; ++i)
		{
			_boxes[i].TouchAborted(touch);
		}
	}

	void FindHolders(MyTouch touch)
	{
		_boxes.Clear();
		List<TouchBox> all = TouchBox.all;
		for (int i = 0; i < all.Count; ++i)
		{
			if (all[i].touch == touch)
			{
				_boxes.Add(all[i]);
			}
		}
	}
}
