/*
 * Moves the main texture offset of this renderer's material, either copying the public offset
 * every frame or scrolling it at autoScrollSpeed.
 */
using UnityEngine;


public class MoveUVs : MonoBehaviour
{
    Material _material;
    Vector2 _offset;

    public enum ControlType
    {
        AutoScroll,
        SetOffset
    }
    public ControlType controlType;
    public Vector2 autoScrollSpeed = Vector2.zero;
    [HideInInspector]
    public Vector2 offset = Vector2.zero;

    void Awake()
    {
        // renderer.material gives this renderer its own material instance, so other objects that
        // share the material are not scrolled.
        _material = renderer.material;
    }
    void Start()
    {
        _offset = _material.mainTextureOffset;
    }

    void Update()
    {
        if (controlType == ControlType.SetOffset)
        {
            _offset = offset;
        }
        else
        {
            _offset += (autoScrollSpeed * Time.deltaTime);
            // Each axis wraps by one once it reaches ±1, so x at 0.98 plus a 0.05 step becomes
            // 1.03, then 0.03.
            if (_offset.x >= 1)
            {
                _offset.x -= 1.0f;
            }
            else if (_offset.x <= -1)
            {
                _offset.x += 1.0f;
            }
            if (_offset.y >= 1)
            {
                _offset.y -= 1.0f;
            }
            else if (_offset.y <= -1)
            {
                _offset.y += 1.0f;
            }
        }

        // Apply changes
        _material.mainTextureOffset = _offset;
    }
}
