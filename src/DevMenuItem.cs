/*
 * A dev menu button that recolours its background and label every frame for the locked, idle and
 * pressed states, and refreshes its label from a text callback. Awake derives the colours from the
 * prefab's starting colours, Init supplies the callbacks, and the touch action runs when a touch
 * ends.
 */
using System;
using UnityEngine;


public class DevMenuItem : MonoBehaviour
{
    private Func<string> _textFunc;
    private Action _touchAction;
    private Func<bool> _lockedFunc;
    private SpriteMesh _spriteMesh;
    private SpriteMeshGlyphExt _textMesh;
    private TouchBox _touchBox;
    private Color _upColor;
    private Color _downColor;
    private Color _lockedColor;
    private Color _textColorUp;
    private Color _textColorDown;
    private Color _textColorLocked;


    // Unity methods

    private void Awake()
    {
        _spriteMesh = GetComponentInChildren<SpriteMesh>();
        _upColor = _spriteMesh.elements[0].color;
        // Scaling a Color by 0.75 scales alpha too, so alpha is reset to 1: (1, 0.8, 0.4, 1)
        // becomes (0.75, 0.6, 0.3, 1).
        _downColor = _upColor * 0.75f;
        _downColor.a = 1;
        _lockedColor = Color.gray;
        _textMesh = GetComponentInChildren<SpriteMeshGlyphExt>();
        _textColorUp = _textMesh.color;
        _textColorDown = _textColorUp * 0.75f;
        _textColorDown.a = 1;
        // Locked text is an eighth of the idle colour, alpha included, so an opaque label drops to
        // alpha 0.125.
        _textColorLocked = _textColorUp * (1.0f / 8.0f);
        _touchBox = GetComponentInChildren<TouchBox>();
        // DevMenu.instance must already exist when this item wakes.
        _touchBox.camera = DevMenu.instance.camera;
    }

    private void Start()
    {
    }

    private void Update()
    {
        bool locked = false;
        if (_lockedFunc != null)
        {
            locked = _lockedFunc();
        }
        // The touch box is switched off while the item is locked; below, a non-null touch marks
        // the pressed state.
        _touchBox.enabled = !locked;
        if (locked)
        {
            _spriteMesh.elements[0].color = _lockedColor;
            _textMesh.color = _textColorLocked;
        }
        else if (_touchBox.touch == null)
        {
            _spriteMesh.elements[0].color = _upColor;
            _textMesh.color = _textColorUp;
        }
        else
        {
            _spriteMesh.elements[0].color = _downColor;
            _textMesh.color = _textColorDown;
        }
        _spriteMesh.ApplyChanges();
        // _textFunc has no null check, so Init must run before the first Update.
        _textMesh.text = _textFunc();
        _textMesh.ApplyChanges();
    }


    // Methods

    public void Init(Func<string> textFunc, Action touchAction, Func<bool> lockedFunc = null)
    {
        // Relies on _touchBox found in Awake; calling Init twice subscribes both handlers twice.
        _textFunc = textFunc;
        _touchAction = touchAction;
        _lockedFunc = lockedFunc;
        _touchBox.onTouchBegan += OnTouchBegan;
        _touchBox.onTouchEnded += OnTouchEnded;
    }

    private void OnTouchBegan(TouchBox touchBox, MyTouch touch)
    {
    }

    private void OnTouchEnded(TouchBox touchBox, MyTouch touch)
    {
        if (_touchAction != null)
        {
            _touchAction();
        }
    }
}
