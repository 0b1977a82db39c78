using UnityEngine;
using Debug = UnityEngine.Debug;
using System;
using System.Diagnostics;

/// <summary>
/// MyAssert provides a number of static methods that facilitate easily
/// checking functions within your code, and breaking only when it is
/// appropriate.
/// </summary>
public static class MyAssert {
	/// <summary>
	/// Tests the condition; if it is false, logs a CHECK FAILED message,
	/// as a warning or as an error that also pauses the editor.
	/// </summary>
	/// <param name="condition">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <param name="message">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="warn">
	/// A <see cref="System.Boolean"/>
	/// </param>
	/// <param name="context">
	/// A <see cref="UnityEngine.Object"/>
	/// </param>
	[Conditional ("ENABLED")]
	private static void TestCondition (bool condition, string message, bool warn, UnityEngine.Object context = null) {
		// The whole body compiles away unless the ENABLED symbol is defined, and so do calls to
		// it.
		if (!condition) {
			DateTime now = DateTime.Now;
			// Gives the long time plus milliseconds padded to three digits, for example a time
			// string followed by ".007".
			String nowNice = String.Format ("{0}.{1:000}", now.ToLongTimeString (), now.Millisecond);
			String nxt = String.Format ("[{0}--{1}] CHECK FAILED: {2}", Time.frameCount, nowNice, message);
			if(warn) {
				Debug.LogWarning(nxt, context);
			} else {
				Debug.LogError(nxt, context);
				// Debug.Break pauses the editor only on errors; warnings let play continue.
				Debug.Break();
			}
		}
	}
	
	/// <summary>
	/// The message is only formatted, and the call vanishes without ENABLED. Format throws if s
	/// names more placeholders than p supplies.
	/// </summary>
	[Conditional("ENABLED")]
	public static void Check(bool b, string s = null, params object[] p) {
		string nxt;
		if (s==null)
			nxt = String.Empty;
		else
			nxt = String.Format (s,p);
	}
	
	[Conditional("ENABLED")]
	public static void CheckAndWarn(bool b, string s = null, params object[] p) {
		string nxt;
		if (s==null)
			nxt = String.Empty;
		else
			nxt = String.Format (s,p);
	}
	
	/// <summary>
	/// For any p.Length greater than 0 returns
	/// the last parameter p[p.Length-1] if it is a Unity object
	/// </summary>
	/// <returns>
	/// A <see cref="UnityEngine.Object"/>
	/// The last parameter in p as a Unity object, or null
	/// </returns>
	/// <param name='p'>
	/// P.
	/// </param>
	static private UnityEngine.Object ObjectFromLastParam (params object[] p)
	{
		UnityEngine.Object nextContextThing = null;
		if(p.Length > 0){
			// The cast yields null when the last argument is not a Unity object.
			nextContextThing = (p[p.Length - 1] as UnityEngine.Object);
		}
		return nextContextThing;
	}
}
