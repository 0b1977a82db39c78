/*
 * Two kinds of device identifier. On Android, the secure android_id is read through JNI when the
 * class is first used. On any platform, GetActiveMACAddresses hashes each network interface's
 * hardware address with SHA-1 and keeps only the hex digests. The hash list and its cursor are
 * shared static state. GetActiveMACAddresses rebuilds the list and resets the cursor, and
 * GetNextMacAddress steps through the rest.
 */
#define ENABLED
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

namespace Toolbox
{
    public static class DeviceID
    {
        static string _id;
        /// <summary>
        /// The ID is read once, when the class is first used, and cached; off Android it stays null.
        /// </summary>
        static DeviceID()
        {
            _id = null;
            if (Application.platform == RuntimePlatform.Android)
                FindID();
        }

        public static string GetID()
        {
            return _id;
        }

        static void FindID()
        {
            // Gets the current activity from UnityPlayer.currentActivity, then its
            // ContentResolver. It passes that ContentResolver to Settings.Secure.getString with
            // the key "android_id".
            var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = cls.GetStatic <AndroidJavaObject>("currentActivity");
            var contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");
            var secure = new AndroidJavaClass("android.provider.Settings$Secure");
            _id = secure.CallStatic<String>("getString", contentResolver, "android_id");
        }

        /// <summary>
        /// Holds hex digest strings, stored as objects, in the order GetAllNetworkInterfaces
        /// returns the adapters.
        /// </summary>
        public static List<object> MacAddresses = new List<object>();
        public static int m_currentMacAddress;

        public static string GetActiveMACAddresses()
        {
            MacAddresses.Clear();
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in nics)
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                byte[] bytes = address.GetAddressBytes();
                string macAddress = null;
                // Each byte becomes two uppercase hex digits, and colons sit between bytes. For
                // example, bytes 0x0A, 0x1B give "0A:1B".
                for (int i = 0; i < bytes.Length; i++)
                {
                    // Display the physical address in hexadecimal.
                    macAddress += string.Format("{0}", bytes[i].ToString("X2"));
                    // Insert a hyphen after each byte, unless we are at the end of the 
                    // address.
                    if (i != bytes.Length - 1)
                    {
                        macAddress += ":";
                    }
                }
                
                // Interfaces that report no address bytes are skipped, so the list can have fewer
                // entries than there are adapters.
                if (bytes.Length > 0)
                {
                    // hash the mac address and store only the hashed version:
                    SHA1 sha = new SHA1CryptoServiceProvider ();
                    // Hashes the UTF-8 bytes of the colon-joined text. The 20-byte result is
                    // written out below as 40 hex characters.
                    byte[] result = sha.ComputeHash(Encoding.UTF8.GetBytes(macAddress.ToUpper()));
                    string sha1 = "";
                    for (int i = 0; i < result.Length; i++)
                        sha1 += result[i].ToString("X2");      
                    
                    string encodedMacAddress = sha1;
                    MacAddresses.Add(encodedMacAddress);
                }
            }
            
            m_currentMacAddress = 0;
            if (MacAddresses.Count == 0)
                return string.Empty;
            // Returns the first digest, or an empty string when no interface had an address.
            return MacAddresses[0].ToString();
        }

        public static string GetNextMacAddress()
        {
            // The cursor moves before it is read, so the first call after GetActiveMACAddresses
            // returns the second digest. Past the end it returns an empty string, and the cursor
            // keeps growing.
            m_currentMacAddress++;
            if (m_currentMacAddress < MacAddresses.Count)
            {
                return MacAddresses[m_currentMacAddress].ToString();
            }

            return string.Empty;
        }
    }
}
