/*
 * CommonFB with nothing added; FBManager creates it under UNITY_WP8.
 */
using Prime31;
using UnityEngine;


public class WP8FB : CommonFB
{
}
