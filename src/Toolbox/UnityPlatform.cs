/*
 * Exposes a platform id enum. The static constructor sets UNITY_ANDROID no matter which platform
 * is running.
 */
using UnityEngine;

namespace Toolbox
{
    public static class UnityPlatform
    {
        public enum Id 
        {
            UNKNOWN = 0,
            UNITY_IPHONE = 1,
            UNITY_ANDROID = 2,
            UNITY_WP8 = 3,
            UNITY_STANDALONE_OSX = 4,
            UNITY_STANDALONE_WIN = 5,
            UNITY_METRO = 6,
        }

        static Id _id;
        static UnityPlatform()
        {
            _id = Id.UNITY_ANDROID;
        }

        public static Id id { get { return _id; } }
    }
}
