/*
 * Drags a camera vertically with touch and keeps it between min and max with a rubber-band feel.
 * While a touch is held, the TouchBox grows to cover the whole UI so the drag keeps tracking
 * outside its original area; the stored size and offset come back when the touch ends or aborts,
 * or when the component is enabled again. Movement past a bound is damped, and on release
 * SpringReturnCR eases the camera back to the bound it passed over springReturnTime. Tab show and
 * swap-in messages can jump the camera to max.
 */
using UnityEngine;

[RequireComponent(typeof(TouchBox))]
public class CameraScroller : MonoBehaviour
{
    // Events
    public System.Action onTouchMoving;
    public System.Action onTouchFinished;

    // References to other USM
    public Camera targetCamera;

    // Attributes
    public float springReturnTime = 0.25f;          // seconds
    public float springDragFactor = 0.3f;           // Fraction of normal velocity while out of bounds
    public bool resetPositionOnShow;
    public bool resetPositionOnSwapInBegin = true;
    /// <summary>
    /// Limits on the camera's local Y; max is the reset position, and GoToMin jumps to min.
    /// </summary>
    public float max;
    public float min;

    // Member data
    Transform _cameraTransform;
    TouchBox _touchBox;
    Vector2 _touchBoxSize;
    Vector2 _touchBoxOffset;
    Vector2 _screenSize;
    float _initialCameraPosition;
    float _initialTouchPosition;
    bool _isTouched;

    // Properties
    public bool isTouched
    {
        get
        {
            return _isTouched;
        }
    }

    void Awake()
    {
        _cameraTransform = targetCamera.transform;
        _touchBox = GetComponent<TouchBox>();
		// The box set in the scene is saved here, so the temporary full-UI box can be undone.
		_touchBoxSize = _touchBox.size;
		_touchBoxOffset = _touchBox.offset;
    }

    void OnEnable()
    {
        _isTouched = false;
        _touchBox.size = _touchBoxSize;
        _touchBox.offset = _touchBoxOffset;
    }

    void OnDisable()
    {
        _isTouched = false;
    }

    System.Collections.IEnumerator Start()
    {
        // Screen size is read once; touch positions are divided by its height, so dragging across
        // the full screen height changes the normalised position by 1.
        _screenSize = new Vector2(Screen.width, Screen.height);

        _touchBox.onTouchBegan += OnTouchBegan;
        _touchBox.onTouchActive += OnTouchActive;
        _touchBox.onTouchEnded += OnTouchEnded;
        _touchBox.onTouchAborted += OnTouchAborted;

        yield return null;
    }

	public void GoToMin()
	{
		_cameraTransform.SetLocalPositionY(min);
	}

    void OnTouchBegan(TouchBox touchBox, MyTouch touch)
    {
        // A new drag takes the camera from a spring still returning it.
        StopCoroutine("SpringReturnCR");
        // Positions are measured from the start of the touch, so each frame sets an absolute
        // camera position instead of adding up deltas.
        _initialCameraPosition = _cameraTransform.localPosition.y;
        _initialTouchPosition = touch.position.y/_screenSize.y;
		_touchBox.size = new Vector2(UI.WIDTH, UI.HEIGHT);
		_touchBox.offset = Vector2.zero;
    }

    void OnTouchActive(TouchBox touchBox, MyTouch touch)
    {
        // Set on every active report, including ones that fall inside the dead zone below.
        _isTouched = true;
        float touchPosition = touch.position.y/_screenSize.y;
        float touchDelta = _initialTouchPosition - touchPosition;

        // A drag shorter than 1% of the screen height leaves the camera where it is.
        if (Mathf.Abs(touchDelta) < 0.01f)
        {
            return;
        }

        // A full-height drag moves the camera by UI.HEIGHT; touchDelta is start minus current, so
        // moving the finger toward larger screen y lowers the camera.
        float velocity = UI.HEIGHT;
        float newPosition = _initialCameraPosition + velocity*touchDelta;
        float outOfBounds = 0;
        if (newPosition > max)
        {
            outOfBounds = Mathf.Abs(newPosition - max);
        }
        else if (newPosition < min)
        {
            outOfBounds = Mathf.Abs(min - newPosition);
        }
        
        if (outOfBounds > 0)
        {
            // Compute velocity falloff
            float outOfBoundsNorm = Mathf.Clamp01(outOfBounds/2000.0f);
            outOfBoundsNorm = Mathf.Sqrt(outOfBoundsNorm);     // Non-linear
            velocity *= Mathf.Lerp(1.0f, springDragFactor, outOfBoundsNorm);
            // Recomputed from the start position, so the damping scales the whole drag, including
            // the part still inside the bounds.
            newPosition = _initialCameraPosition + velocity*touchDelta;
        }

        _cameraTransform.SetLocalPositionY(newPosition);

        // First delta touches don't count
        if (touch.phase == TouchPhase.Moved)
        {
            if (onTouchMoving != null) onTouchMoving();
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

    void TouchFinished()
    {
        _isTouched = false;
        _touchBox.size = _touchBoxSize;
		_touchBox.offset = _touchBoxOffset;
        _initialTouchPosition = 0;
        // Stopping by name ends any earlier spring before the new one starts; Unity's
        // StopCoroutine(string) only finds coroutines that were started with a string, which is
        // why both calls use the name.
        StopCoroutine("SpringReturnCR");
        StartCoroutine("SpringReturnCR");

        if (onTouchFinished != null) onTouchFinished();
    }

    void UITab_Message_Show()
    {
        if (resetPositionOnShow)
        {
            _cameraTransform.SetLocalPositionY(max);
        }
    }

    void UITab_Message_SwapInBegin()
    {
        if (resetPositionOnSwapInBegin)
        {
            _cameraTransform.SetLocalPositionY(max);
        }
    }

    /// <summary>
    /// Ends at once if the camera is within the bounds; otherwise it lerps to the bound it passed,
    /// for example from y 120 with max 100 down to 100 over springReturnTime.
    /// </summary>
    System.Collections.IEnumerator SpringReturnCR()
    {
        // Compute the start and end position of the camera
        float y = _cameraTransform.localPosition.y;
        float start = y;
        float end;
        if (y > max)
        {
            end = max;
        }
        else if (y < min)
        {
            end = min;
        }
        else
        {
            yield break;
        }
        float duration = springReturnTime;
        float time = 0;

        // Lerp between start and end position to create a 'spring' effect
        while (time < duration)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp01(time/duration);
            y = Mathf.Lerp(start, end, t);
            _cameraTransform.SetLocalPositionY(y);
            yield return null;
        }
    }
}
