using System;
using UnityEngine;

/// <summary>
/// A no operation implementation of the CBSystem API. 
/// When used it will replace EditorCB, iOSCB, or
/// AndroidCB.
/// </summary>
public class DummyCB : CBSystem
{
	public override void Init (string appId, string appSignature)
	{
	}
	
	public override void CacheInterstitial (string location, Action<bool, string> onCompletionAction)
	{
	}
	
	public override bool IsInterstitialCached (string location)
	{
		return false;
	}
	
	public override bool ShowInterstitial (string location, Action<CB.FinishType> onCompletionAction)
	{
		return false;
	}
	
	public override void CacheMoreApps (Action<bool> onCompletionAction)
	{
	}
	
	public override void ShowMoreApps (Action<CB.FinishType> onCompletionAction)
	{
	}
}
