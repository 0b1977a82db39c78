/*
 * Removes this component from its game object as soon as it wakes.
 */
using UnityEngine;


public class ExtraInfo : MonoBehaviour
{
    void Awake()
    {
        Destroy(this);
    }
}
