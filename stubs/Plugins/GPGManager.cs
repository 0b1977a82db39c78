// Stand-in for the Prime31 Play Game Services plugin's event hub (GPGManager): PlayGameServices raises these on the frame after the call.
using System;

/// <summary>
/// Plain static delegate fields (the plugin has static events): the game adds and removes handlers,
/// and a test may also raise one itself.
/// </summary>
public static class GPGManager
{
	public static Action<string> authenticationSucceededEvent;
	public static Action<string> authenticationFailedEvent;
	public static Action<string, bool> unlockAchievementSucceededEvent;
	public static Action<string, string> unlockAchievementFailedEvent;
	public static Action<string> profileImageLoadedAtPathEvent;
}
