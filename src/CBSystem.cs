/*
 * Defines the ad platform API that each back end extends, with virtual methods that by default do
 * nothing or return false. Protected BEGIN/END helper pairs keep one completion action per
 * operation: BEGIN stores the caller's action when an operation starts, and END invokes it, if
 * set, when the platform reports. Every helper reads CBManager.config, so it must be non-null.
 * CBManager nulls config only when it installs DummyCB, which calls no helper.
 */
using System;
using UnityEngine;

/// <summary>
/// CBSystem serves as an API for the different platforms
/// (Editor, iOS, Android, ...). It wraps C API's and 
/// adds dummy implementations. Normally CBManager should be
/// used to access CBSystem.
/// </summary>
public abstract class CBSystem : MonoBehaviour
{
	/// <summary>
	/// One slot per operation kind, so a second BEGIN before the first END replaces the action and
	/// only the latest caller hears the result.
	/// </summary>
	private Action<bool, string> _cacheInterstitialAction;
	private Action<CB.FinishType> _showInterstitialAction;

	private Action<bool> _cacheMoreAppsAction;
	private Action<CB.FinishType> _showMoreAppsAction;

	// avoid direct creation
	protected CBSystem()
	{
	}
	
	protected virtual void Awake()
	{

	}
	
	protected virtual void OnDestroy()
	{

	}
	
	public virtual void Init(string appId, string appSignature)
	{

	}
	
	public virtual void CacheInterstitial(string location, Action<bool, string> onCompletionAction)
	{

	}

	public virtual bool IsInterstitialCached (string location)
	{
		return false;
	}

	public virtual bool ShowInterstitial (string location, Action<CB.FinishType> onCompletionAction)
	{
		return false;
	}

	public virtual void CacheMoreApps (Action<bool> onCompletionAction)
	{

	}
	
	public virtual void ShowMoreApps (Action<CB.FinishType> onCompletionAction)
	{

	}

	// helpers
	protected void INIT(string appId, string appSignature)
	{
		if (CBManager.config.debugLogging) {
		}
	}
	
	protected void CACHE_INTERSTITIAL_BEGIN(string location, Action<bool, string> action)
	{
		if (CBManager.config.debugLogging) {
		}
		// The END helpers never clear this, so a later END without a new BEGIN calls the same
		// action again.
		_cacheInterstitialAction = action;
	}

	protected void CACHE_INTERSTITIAL_END(bool success, string location)
	{
		if (CBManager.config.debugLogging) {
		}

		if (_cacheInterstitialAction != null) {
			_cacheInterstitialAction(success, location);
		}
	}

	protected void SHOW_INTERSTITIAL_BEGIN(string location, Action<CB.FinishType> action)
	{
		if (CBManager.config.debugLogging) {
		}
		_showInterstitialAction = action;
	}
	
	protected void SHOW_INTERSTITIAL_END(CB.FinishType finishType)
	{
		if (CBManager.config.debugLogging) {
		}
		
		if (_showInterstitialAction != null) {
			_showInterstitialAction(finishType);
		}
	}

	protected void CACHE_MORE_APPS_BEGIN(Action<bool> action)
	{
		if (CBManager.config.debugLogging) {
		}
		_cacheMoreAppsAction = action;
	}

	protected void CACHE_MORE_APPS_END(bool success)
	{
		if (CBManager.config.debugLogging) {
		}
		if (_cacheMoreAppsAction != null) {
			_cacheMoreAppsAction(success);
		}
	}
	
	protected void SHOW_MORE_APPS_BEGIN(Action<CB.FinishType> action)
	{
		if (CBManager.config.debugLogging) {
		}
		
		_showMoreAppsAction = action;
	}
	
	protected void SHOW_MORE_APPS_END(CB.FinishType finishType)
	{
		if (CBManager.config.debugLogging) {
		}
		if (_showMoreAppsAction != null) {
			_showMoreAppsAction(finishType);
		}
	}
}
