/*
 * Awake clears the static instance and destroys this game object, so instance returns null once
 * any copy has woken.
 */
using UnityEngine;


public class EditorFacebook : MonoBehaviour
{
    public FacebookAccessTokenAsset accessTokenAsset;
    public bool useAccessToken = true;
    static EditorFacebook _instance;

    public static EditorFacebook instance
    {
        get
        {
            return _instance;
        }
    }

    // MonoBehaviour methods

    void Awake()
    {
        _instance = null;
        Destroy(gameObject);
    }
}
