using System;
using UnityEngine;

/// <summary>
/// Used when the social gaming settings are disabled: not available, never signed in, every report
/// refused and every photo request failed at once.
/// </summary>
public class DummySocialGaming : SocialGamingSystem
{
}
