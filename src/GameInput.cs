using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the touches MyInput reads in the UI layer into the run's gestures: a swipe (one per
/// touch, up, down, left or right, as soon as the finger has moved far enough) and a double tap.
/// A swipe stays available, raised through onSwipeAvailable every frame, until a listener acts on
/// it and calls InvalidateSwipe, a newer swipe replaces it, or it is too old to act on. This lets a
/// swipe made while the car can't yet use it (mid lane change, mid jump) wait a moment.
/// </summary>
public class GameInput : MonoBehaviour
{
	public enum SwipeVerticalDirection
	{
		None,
		Up,
		Down
	}

	public enum SwipeHorizontalDirection
	{
		None,
		Left,
		Right
	}

	// Events
	public static Action<SwipeVerticalDirection, SwipeHorizontalDirection> onSwipeAvailable;
	public static Action onDoubleTap;

	private static GameInput _instance;
	public static GameInput instance { get { return _instance; } }

	// Distances are fractions of the screen height, times are unscaled seconds.
	const float SwipeDistance = 0.04f;
	const float SwipeLifetime = 0.4f;
	const float TapDistance = 0.04f;
	const float TapDuration = 0.3f;
	const float DoubleTapInterval = 0.35f;

	class Finger
	{
		public Vector2 start;
		public float startTime;
		public bool swiped;
	}

	// Member data
	Dictionary<int, Finger> _fingers = new Dictionary<int, Finger>();
	SwipeVerticalDirection _vertical = SwipeVerticalDirection.None;
	SwipeHorizontalDirection _horizontal = SwipeHorizontalDirection.None;
	float _swipeTime;
	float _lastTapTime = float.NegativeInfinity;
	Vector2 _lastTapPosition;
	float _time;

	void Awake()
	{
		_instance = this;
		MyInput.onTouch += OnTouch;
	}

	void OnDestroy()
	{
		MyInput.onTouch -= OnTouch;
	}

	void Update()
	{
		_time += Time.unscaledDeltaTime;

		if (_vertical != SwipeVerticalDirection.None || _horizontal != SwipeHorizontalDirection.None)
		{
			if (_time - _swipeTime > SwipeLifetime)
			{
				InvalidateSwipe();
			}
			else if (onSwipeAvailable != null)
			{
				onSwipeAvailable(_vertical, _horizontal);
			}
		}
	}

	/// <summary>
	/// Called by a listener once it has acted on the available swipe.
	/// </summary>
	public void InvalidateSwipe()
	{
		_vertical = SwipeVerticalDirection.None;
		_horizontal = SwipeHorizontalDirection.None;
	}

	void OnTouch(MyTouch touch)
	{
		// Touches meant for a popup, a reward or text entry don't steer the car.
		if (MyInput.instance.currentLayer != InputLayer.UI)
		{
			_fingers.Clear();
			return;
		}

		Finger finger;

		if (touch.phase == TouchPhase.Began)
		{
			finger = new Finger();
			finger.start = touch.position;
			finger.startTime = _time;
			_fingers[touch.fingerId] = finger;
			return;
		}

		if (!_fingers.TryGetValue(touch.fingerId, out finger))
		{
			return;
		}

		float height = Screen.height;
		Vector2 delta = touch.position - finger.start;

		if (!finger.swiped && touch.phase != TouchPhase.Canceled &&
			Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y)) >= SwipeDistance * height)
		{
			finger.swiped = true;
			_swipeTime = _time;

			if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{
				_vertical = SwipeVerticalDirection.None;
				_horizontal = delta.x > 0f ? SwipeHorizontalDirection.Right : SwipeHorizontalDirection.Left;
			}
			else
			{
				// Screen y grows upwards.
				_vertical = delta.y > 0f ? SwipeVerticalDirection.Up : SwipeVerticalDirection.Down;
				_horizontal = SwipeHorizontalDirection.None;
			}
		}

		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			_fingers.Remove(touch.fingerId);

			if (touch.phase == TouchPhase.Ended && !finger.swiped &&
				_time - finger.startTime <= TapDuration && delta.magnitude <= TapDistance * height)
			{
				Tap(touch.position, height);
			}
		}
	}

	void Tap(Vector2 position, float height)
	{
		if (_time - _lastTapTime <= DoubleTapInterval && (position - _lastTapPosition).magnitude <= TapDistance * 2f * height)
		{
			// The second tap is used up, so a third starts a new pair.
			_lastTapTime = float.NegativeInfinity;

			if (onDoubleTap != null)
			{
				onDoubleTap();
			}
		}
		else
		{
			_lastTapTime = _time;
			_lastTapPosition = position;
		}
	}
}
