using UnityEngine;

/// <summary>
/// Editor implementation of the CBSystem API.
/// </summary>
public class EditorCB : CBSystem
{
	public CB.FinishType showInterstitialResult;
	public CB.FinishType showMoreAppsResult;
	
	public bool cacheInterstitialResult = true;
	public bool cacheMoreAppsResult = true;
}
