/*
 * A toggle button whose state controls whether its overlay is active. A tap flips the state and
 * raises onStateChanged. The locked flag is passed straight through to the underlying Button.
 */
using UnityEngine;

public class RadioButton : MyMonoBehaviour
{
    public System.Action onStateChanged;

    public Button button;
    public SpriteMeshAtlasExt overlay;

    /// <summary>
    /// It starts on, so the overlay is shown until something turns it off.
    /// </summary>
    bool _state = true;
    public bool state
    {
        get
        {
            return _state;
        }
        set
        {
            // Every assignment refreshes the overlay, even when the value has not changed.
            _state = value;
            Refresh();
        }
    }

    public bool isLocked
    {
        get
        {
            return button.isLocked;
        }
        set
        {
            button.isLocked = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        Refresh();
        button.onTouchEnded += OnButton;
    }

    void OnButton(Button button, MyTouch touch)
    {
        state = !state;
        if (onStateChanged != null)
        {
            onStateChanged();
        }
    }

    void Refresh()
    {
        overlay.gameObject.SetActive(_state);
    }
}
