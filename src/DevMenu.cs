using UnityEngine;

/// <summary>
/// The dev menu: sits on the camera that renders its pages (DevMenuItems point their touch boxes at
/// it) and holds the item prefab the pages copy. Must wake before any DevMenuItem.
/// </summary>
public class DevMenu : MonoBehaviour
{
    private static DevMenu _instance;
    public static DevMenu instance { get { return _instance; } }

    public DevMenuItem itemPrefab;

    void Awake()
    {
        _instance = this;
    }
}
