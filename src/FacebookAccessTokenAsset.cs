/*
 * An asset holding one access token string, referenced by EditorFacebook.
 */
using UnityEngine;


public class FacebookAccessTokenAsset : MyScriptableObject
{
    public string accessToken;
}
