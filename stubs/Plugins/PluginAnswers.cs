// Stand-in for the native side of the Prime31 and Vungle plugins: their answers reach the game on the next frame, as native callbacks do in Unity.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A hidden object whose coroutines deliver the plugins' answers one frame after the call, so the
/// calling code has returned (and set its own state) before any event is raised.
/// </summary>
internal class PluginAnswers : MonoBehaviour
{
	private static PluginAnswers _instance;

	internal static void Later( Action answer )
	{
		// Created again after a world reset destroyed it; answers still pending then are dropped.
		if( _instance == null )
		{
			GameObject go = new GameObject( "PluginAnswers" );
			DontDestroyOnLoad( go );
			_instance = go.AddComponent<PluginAnswers>();
		}
		_instance.StartCoroutine( Deliver( answer ) );
	}

	private static IEnumerator Deliver( Action answer )
	{
		yield return null;
		answer();
	}
}
