/*
 * Holds serialisable iOS build settings as a ScriptableObject asset: localisation codes, extra
 * key/value strings, a native message target and method name with a flag, a development-build flag
 * and a short version string.
 */
using UnityEngine;
using System;

public class iOSPostBuildSettings : ScriptableObject
{
    [Serializable]
    public class CustomPListString
    {
        public string key;
        public string val;
    }

    [Serializable]
    public class NativeMessages
    {
        public string target = "NativeMessageHandler";
        public string message = "HandleMessage";
        public bool addCode = false;
    }

    public string[] localizations;
    public CustomPListString[] customPListStrings;
    public NativeMessages nativeMessages;
    public bool asteriskDevelopmentBuild = true;
    public string bundleShortVersion = "1.0";
}
