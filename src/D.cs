/*
 * A static logging facade with PrefixLogInformation plus Log, LogWarning and LogError overloads
 * that take an optional color, a context object and extra parameters. Every method is marked
 * Conditional("UNITY_EDITOR").
 */
using System;
using System.Diagnostics;
using UnityEngine;

public static class D {
	
	// LOGGING
	[Conditional("UNITY_EDITOR")]
	public static void PrefixLogInformation( bool enabled ) {
    }
    /// <summary>
    /// Without that symbol, the whole call, including evaluation of its arguments, is left out of
    /// the caller. The string concatenation in AndroidTW's D.Log calls therefore costs nothing in
    /// such builds.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Log( object obj, Color? color = null ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void Log( object obj, UnityEngine.Object context, params object[] p ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void Log( object obj, Color? color, UnityEngine.Object context, params object[] p ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning( object obj, Color? color = null ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning( object obj, UnityEngine.Object context, params object[] p ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogWarning( object obj, Color? color, UnityEngine.Object context, params object[] p ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogError( object obj, Color? color = null ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogError( object obj, UnityEngine.Object context, params object[] p ) {
    }
    [Conditional("UNITY_EDITOR")]
    public static void LogError( object obj, Color? color, UnityEngine.Object context, params object[] p ) {
    }
}
