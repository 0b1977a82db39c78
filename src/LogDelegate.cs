/*
 * Forwards every Unity log message to onLog while enabled is true. The callback is registered by
 * the static constructor, which runs when the class is first touched.
 */
using System;
using UnityEngine;


public static class LogDelegate
{
    static LogDelegate()
    {
        Application.RegisterLogCallback(LogHandler);
    }

    public static Action<string, string, LogType> onLog;

    public static bool enabled = true;


    // Private methods

    private static void LogHandler(string logString, string stackTrace, LogType logType)
    {
        if (enabled)
        {
            if (onLog != null)
            {
                onLog(logString, stackTrace, logType);
            }
        }
    }
}
