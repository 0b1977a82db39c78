/*
 * Logging wrappers marked Conditional("ENABLED"). The compiler keeps calls only in caller files
 * that define ENABLED. A string message is formatted with the extra arguments and prefixed with
 * the frame count and wall-clock time. The last argument, if it is a Unity Object, becomes the
 * console context object.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace Toolbox
{
    public static class Log
    {
        [Conditional("ENABLED")]
        public static void Info(object s, params object[] p)
        {
            // Only string messages go through string.Format. Other objects are logged by their
            // ToString, and the arguments are then used only to look for a context object.
            if (s is string)
                s = string.Format(s as string, p);
            UnityEngine.Debug.Log(FormatString(s), ObjectFromLastParam(p));
        }

        [Conditional("ENABLED")]
        public static void Warning(object s, params object[] p)
        {
            if (s is string)
                s = string.Format(s as string, p);
            UnityEngine.Debug.LogWarning(FormatString(s), ObjectFromLastParam(p));
        }

        [Conditional("ENABLED")]
        public static void Error(object s, params object[] p)
        {
            if (s is string)
                s = string.Format(s as string, p);
            UnityEngine.Debug.LogError(FormatString(s), ObjectFromLastParam(p));
        }

        static string FormatString(object s)
        {
            DateTime dt = DateTime.Now;
            string timestamp = string.Format("{0}.{1:000}", dt.ToLongTimeString(), dt.Millisecond);
            return string.Format("[{0}--{1}] {2}",
                Time.frameCount, timestamp, s);
        }

        static UnityEngine.Object ObjectFromLastParam(params object[] p)
        {
            UnityEngine.Object o = null;
            // The context object is also a format argument. For example, Info("hit {0}", go) both
            // prints go and links the log entry to go.
            if (p.Length > 0)
                o = p[p.Length - 1] as UnityEngine.Object;
            return o;
        }
    }
}
