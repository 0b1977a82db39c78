/*
 * An effect that follows the player car's chassis while active and scrolls its texture by t. Start
 * hides it, enabling it resets t to 0, and it hides itself once t is exactly 1.
 */
using UnityEngine;


public class TransformationEffect : MyMonoBehaviour
{
    Material _material;
    Transform _chassis;

    public float t { get; set; }
    public bool active
    {
        get { return gameObject.activeInHierarchy; }
    }


    // MonoBehaviour methods

    protected override void Awake()
    {
        base.Awake();

        _material = renderer.material;
    }

    void Start()
    {
        _material.mainTextureOffset = Vector2.zero;
        _chassis = PlayerCar.instance.carGfx.chassis;
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        t = 0.0f;
    }

    void LateUpdate()
    {
        if (t == 1)
        {
            gameObject.SetActive(false);
            return;
        }
        // The offset moves half as fast in u as in v, so t 0.5 gives (0.25, 0.5).
        _material.mainTextureOffset = new Vector2(t * 0.5f, t);
        position = _chassis.position;
        eulerAngles = _chassis.eulerAngles;
    }
}
