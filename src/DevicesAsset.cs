/*
 * An asset listing known devices. On enable it looks only at entries for the current platform and
 * finds the running device, matching ids first against the device name and then against the unique
 * identifier.
 */
using System;
using System.Linq;
using UnityEngine;


public class DevicesAsset : MyScriptableObject
{
    [Serializable]
    public class Device
    {
        public string name;
        public RuntimePlatform platform;
        public string id;
        public bool isTestDevice = true;
        public string deviceUniqueIdentifier { get; set; }
        public string deviceName { get; set; }
        public string advertisingIdentifier { get; set; }
        public string vendorIdentifier { get; set; }
    }
    public Device[] devices;
    public Device currentDevice { get; private set; }


    protected override void OnEnable()
    {
        base.OnEnable();
        var platformDevices = from d in devices where d.platform == Application.platform select d;
        Device device = platformDevices.FirstOrDefault(d => string.CompareOrdinal(d.id, SystemInfo.deviceName) == 0);
        if (device == null)
        {
            device = platformDevices.FirstOrDefault(d => string.CompareOrdinal(d.id, SystemInfo.deviceUniqueIdentifier) == 0);
        }
        if (device != null)
        {
            // A matched entry receives both system values, whichever one matched.
            device.deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
            device.deviceName = SystemInfo.deviceName;
        }
        currentDevice = device;
    }

    public bool IsCurrentDeviceTest()
    {
        // Returns false when no entry matched, even though isTestDevice defaults to true.
        return (currentDevice != null) && currentDevice.isTestDevice;
    }
}
