/*
 * Slides a UI element vertically while its screen shows or hides. Start records the element's
 * resting Y. OnShowScreen and OnHideScreen then take a progress value t and set Y by interpolating
 * between the resting Y and a point 30 units above or below it, in the direction the chosen
 * Movement gives.
 */
using UnityEngine;

public class OnShowAndHideScreen : MyMonoBehaviour
{
    float _defaultLocalPositionY;

    public enum Movement
    {
        MoveFromBelow,
        MoveToBelow,
        MoveFromAbove,
        MoveToAbove
    }

    public Movement showMovement = Movement.MoveFromAbove;
    public Movement hideMovement = Movement.MoveToBelow;

    float _distance = 30f;

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        // The resting Y is captured in Start, so any call made before Start interpolates around 0.
        _defaultLocalPositionY = localPositionY;
    }

    public virtual void OnShowScreen(float t)
    {
        UpdateLocalPositionY(showMovement, t);
    }

    public virtual void OnHideScreen(float t)
    {
        UpdateLocalPositionY(hideMovement, t);
    }

    /// <summary>
    /// Mathf.Lerp clamps t to the range 0 to 1. For example, with a resting Y of 100, MoveFromAbove
    /// gives 130 at t = 0, 115 at t = 0.5 and 100 at t = 1, while MoveToBelow gives 100, 85 and 70.
    /// </summary>
    void UpdateLocalPositionY(Movement movement, float t)
    {
        switch (movement)
        {
            case Movement.MoveFromBelow:
                localPositionY = Mathf.Lerp(_defaultLocalPositionY - _distance, _defaultLocalPositionY, t);
                break;

            case Movement.MoveToBelow:
                localPositionY = Mathf.Lerp(_defaultLocalPositionY, _defaultLocalPositionY - _distance, t);
                break;

            case Movement.MoveFromAbove:
                localPositionY = Mathf.Lerp(_defaultLocalPositionY + _distance, _defaultLocalPositionY, t);
                break;

            case Movement.MoveToAbove:
                localPositionY = Mathf.Lerp(_defaultLocalPositionY, _defaultLocalPositionY + _distance, t);
                break;
        }
    }
}
