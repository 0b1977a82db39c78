using UnityEngine;

/// <summary>
/// A clock that keeps running while Time.timeScale is 0 (popups and the pause screen freeze
/// scaled time), for UI slides, notifications and the resume countdown.
/// </summary>
public static class MyTime
{
	/// <summary>
	/// Real seconds since the last frame, unaffected by Time.timeScale.
	/// </summary>
	public static float deltaTime {
		get { return Time.unscaledDeltaTime; }
	}

	/// <summary>
	/// Same as deltaTime, as a method so it can be passed as a Func&lt;float&gt; clock to
	/// Toolbox.Coroutines (WaitForSeconds, RepeatActionForDuration).
	/// </summary>
	public static float DeltaTime()
	{
		return deltaTime;
	}
}
