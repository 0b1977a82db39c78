/*
 * Device capability flags fixed in the static constructor. Their setters are private, so with this
 * code only fadeUI is true and every other flag is false.
 */
using UnityEngine;


public static class DeviceSpecific
{
    static DeviceSpecific()
    {
        isLowEndDevice = false;
        hd = false;
        fps30 = false;
        fadeUI = true;
        shortDrawDistance = false;
        reduceSceneryMeshes = false;
        hd = false;
    }

    public static bool isLowEndDevice { get; private set; }

    public static bool hd { get; private set; }

    public static bool fps30 { get; private set; }

    public static bool fadeUI { get; private set; }

    public static bool shortDrawDistance { get; private set; }

    public static bool reduceSceneryMeshes { get; private set; }
}
