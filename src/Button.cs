/*
 * A touch button that swaps between up, down, locked and selected sprites as its state changes,
 * and passes its TouchBox's touch events on to its own actions with itself as the sender. Awake
 * resolves the sprites, using the component's own sprite for any state sprite that is not
 * assigned. Start subscribes to the TouchBox, can size the box to the first sprite element, and
 * applies the first Refresh. Locked, selected and disabled turn touch input off in Refresh, and
 * clearing any of them returns the button to Up. Ending a touch plays a select or back sound.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteMeshAtlasExt))]
[RequireComponent(typeof(TouchBox))]
public class Button : MyMonoBehaviour
{
    public enum State
    {
        Up,
        Down,
        Locked,
        Selected,
        Disabled
    }

    // Events
    public System.Action<Button, MyTouch> onTouchBegan;
    public System.Action<Button, MyTouch> onTouchActive;
    public System.Action<Button, MyTouch> onTouchEnded;
    public System.Action<Button, MyTouch> onTouchAborted;
   
    // References to other USM
    public bool autoFitTouchBox = true;
    public bool selectSfx = true;                       // Whether this button should play it's 
                                                        // own "select" sound when the button is tapped
    public SpriteMeshAtlasExt down;
    public SpriteMeshAtlasExt locked;
    public SpriteMeshAtlasExt selected;
    public bool backSfx;                                // Whether this button should play it's
                                                        // own "back" sound when the button is tapped
    // Member data
    State _state = State.Up;
    /// <summary>
    /// When false, every sprite is hidden and touch is turned off, but the state is kept.
    /// </summary>
    bool _isVisible = true;
    TouchBox _touchBox = null;
    SpriteMesh _spriteMesh = null;               // 2D renderer
    SpriteMeshAtlasExt _up = null;
    SpriteMeshAtlasExt _down = null;
    SpriteMeshAtlasExt _locked = null;
    SpriteMeshAtlasExt _selected = null;

    // Properties
    public State state
    {
        get
        {
            return _state;
        }
    }

    public SpriteMeshAtlasExt upSprite
    {
        get
        {
            return _up;
        }
    }

    public SpriteMeshAtlasExt downSprite
    {
        get
        {
            return _down;
        }
    }

    public SpriteMeshAtlasExt lockedSprite
    {
        get
        {
            return _locked;
        }
    }

    public SpriteMeshAtlasExt selectedSprite
    {
        get
        {
            return _selected;
        }
    }

    /// <summary>
    /// Free slot for caller data; nothing in this class reads it.
    /// </summary>
    public object context
    {
        get;
        set;
    }

    /// <summary>
    /// Locked, selected and disabled are one shared state, so setting one replaces the others, and
    /// clearing one sets Up. For example, with isSelected true, setting isLocked = false does
    /// nothing because isLocked is already false, and the button stays selected.
    /// </summary>
    public bool isLocked
    {
        get
        {
            return _state == State.Locked;
        }
        set
        {
            if (value != isLocked)
            {
                if (value)
                {
                    _state = State.Locked;
                }
                else
                {
                    _state = State.Up;
                }

                Refresh();
            }
        }
    }

    public bool isSelected
    {
        get
        {
            return _state == State.Selected;
        }
        set
        {
            if (value != isSelected)
            {
                if (value)
                {
                    _state = State.Selected;
                }
                else
                {
                    _state = State.Up;
                }

                Refresh();
            }
        }
    }

    /// <summary>
    /// A disabled button draws with the up sprite (it shares that case in Refresh), but touch input
    /// stays off.
    /// </summary>
    public bool isDisabled
    {
        get
        {
            return _state == State.Disabled;
        }
        set
        {
            if (value != isDisabled)
            {
                if (value)
                {
                    _state = State.Disabled;
                }
                else
                {
                    _state = State.Up;
                }

                Refresh();
            }
        }
    }

    public bool isVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            if (value != _isVisible)
            {
                _isVisible = value;
                Refresh();
            }
        }
    }

    // Public functions
    protected override void Awake()
    {
        base.Awake();

        // A SpriteMesh must also be on this object, because AutoFitTouchBox reads its first
        // element.
        _spriteMesh = GetComponent<SpriteMesh>();
        _touchBox = GetComponent<TouchBox>();
        // The required SpriteMeshAtlasExt on this object serves as the up sprite and is the
        // fallback for the other states.
        _up = GetComponent<SpriteMeshAtlasExt>();

        if (down == null)
        {
            _down = _up;
        }
        else
        {
            _down = down;
        }

        if (locked == null)
        {
            _locked = _up;
        }
        else
        {
            _locked = locked;
        }

        if (selected == null)
        {
            _selected = _up;
        }
        else
        {
            _selected = selected;
        }
    }

    /// <summary>
    /// Virtual so a subclass can add setup; CurrencyButton overrides it and calls base.Start first,
    /// which keeps the touch subscriptions.
    /// </summary>
    protected virtual void Start()
    {
        _touchBox.onTouchBegan += OnTouchBegan;
        _touchBox.onTouchActive += OnTouchActive;
        _touchBox.onTouchEnded += OnTouchEnded;
        _touchBox.onTouchAborted += OnTouchAborted;

        if (autoFitTouchBox == true)
        {
            AutoFitTouchBox();
        }

        Refresh();
    }

    void OnDrawGizmos()
    {
    }

    void OnDrawGizmosSelected()
    {
    }

    void AutoFitTouchBox()
    {
        // The box takes the first element's size, and its offset is the negated pivot, so the box
        // covers the drawn sprite rather than being centred on the pivot.
        _touchBox.size = _spriteMesh.elements[0].size;
        _touchBox.offset = -_spriteMesh.elements[0].pivot;
    }

    void OnTouchBegan(TouchBox touchBox, MyTouch touch)
    {
        // The down sprite is shown before the subscribers are told about the touch.
        _state = Button.State.Down;
        Refresh();
        TriggerEvent(onTouchBegan, touch);
    }

    void OnTouchActive(TouchBox touchBox, MyTouch touch)
    {
        TriggerEvent(onTouchActive, touch);
    }

    void OnTouchEnded(TouchBox touchBox, MyTouch touch)
    {
        _state = Button.State.Up;
        Refresh();
        TriggerEvent(onTouchEnded, touch);

        // Select wins over back, so the back sound plays only when selectSfx is false; either
        // sound plays after the subscribers have run.
        if (null != SfxController.instance)
        {
            if (selectSfx)
            {

                SfxController.instance.PlayOneShot(AudioClipId.MenuSelect);
            }
            else if (backSfx)
            {
                SfxController.instance.PlayOneShot(AudioClipId.MenuBack);
            }
        }
    }

    void OnTouchAborted(TouchBox touchBox, MyTouch touch)
    {
        _state = Button.State.Up;
        Refresh();
        TriggerEvent(onTouchAborted, touch);
    }

    void TriggerEvent(System.Action<Button, MyTouch> e, MyTouch touch)
    {
        if (e != null)
        {
            e(this, touch);
        }
    }

    void Refresh()
    {
        // Disabled shares the Up case, so a disabled button looks like an up one.
        switch (_state)
        {
            case State.Up:
            case State.Disabled:
                _locked.visible = false;
                _down.visible = false;
                _selected.visible = false;
                _up.visible = _isVisible;
                break;
            case State.Down:
                _locked.visible = false;
                _up.visible = false;
                _selected.visible = false;
                _down.visible = _isVisible;
                break;
            case State.Locked:
                _up.visible = false;
                _down.visible = false;
                _selected.visible = false;
                _locked.visible = _isVisible;
                break;
            case State.Selected:
                _up.visible = false;
                _down.visible = false;
                _locked.visible = false;
                _selected.visible = _isVisible;
                break;
        }

        // Touch is accepted only in Up or Down, and only while visible.
        _touchBox.enabled = _isVisible && _state != State.Locked && _state != State.Selected && _state != State.Disabled;
    }

    void OnApplicationPause(bool isPaused)
    {
        // ensure the state is valid on resume
        if (isPaused && gameObject.activeInHierarchy && isVisible && _state == State.Down)
        {
            _state = State.Up;
            Refresh();
        }
    }
}
