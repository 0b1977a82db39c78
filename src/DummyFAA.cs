using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used when the Flurry settings are disabled: events and user info go nowhere, and no ad is ever
/// fetched or shown (no callback fires).
/// </summary>
public class DummyFAA : FAASystem
{
}
