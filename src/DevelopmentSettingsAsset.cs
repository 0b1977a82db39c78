/*
 * A settings asset holding one flag, showAllGarageItems, which is off by default.
 */
using UnityEngine;


public class DevelopmentSettingsAsset : MyScriptableObject
{
    public bool showAllGarageItems = false;
}
