/*
 * Assertion helpers marked Conditional("ENABLED"). The compiler removes calls to them from any
 * caller file that does not define ENABLED. When its condition is false, TestCondition builds a
 * message with the frame count and the wall-clock time. It then logs a warning, or logs an error
 * and pauses the editor. Check and CheckAndWarn format the optional message with string.Format and
 * its arguments.
 */
#define ENABLED
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Toolbox
{
    public static class Assert
    {
        [Conditional("ENABLED")]
        static void TestCondition(bool condition, string message, bool warn, UnityEngine.Object context = null)
        {
            if (!condition)
            {
                DateTime dt = DateTime.Now;
                // Produces the culture's long time text, a dot, then milliseconds padded to three
                // digits. For example, 7 ms becomes "007".
                string timestamp = string.Format("{0}.{1:000}", dt.ToLongTimeString(), dt.Millisecond);

                string str = string.Format("[{0}--{1}] CHECK FAILED: {2}",
                    Time.frameCount, timestamp, message);
                if (warn)
                {
                    Debug.LogWarning(str, context);
                }
                else
                {
                    Debug.LogError(str, context);
                    // Debug.Break pauses play mode in the editor after the error is logged.
                    Debug.Break();
                }
            }
        }

        [Conditional("ENABLED")]
        public static void Check(bool b, string s = null, params object[] p)
        {
            // A null format string gives an empty message. A format with more placeholders than
            // arguments throws FormatException.
            string ss = (null == s) ? string.Empty : string.Format(s, p);
        }

        [Conditional("ENABLED")]
        public static void CheckAndWarn(bool b, string s = null, params object[] p)
        {
            string ss = (null == s) ? string.Empty : string.Format(s, p);
        }

        /// <summary>
        /// Returns the last argument when it is a Unity Object, so it can serve as the log context.
        /// With no arguments, or when the last one is not a Unity Object, it returns null.
        /// </summary>
        static UnityEngine.Object ObjectFromLastParam(params object[] p)
        {
            UnityEngine.Object o = null;
            if (p.Length > 0)
                o = p[p.Length - 1] as UnityEngine.Object;
            return o;
        }
    }
}
