using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for a Flurry back end: analytics events and user info, and full screen (video) ads fetched
/// and shown by ad space. Subclasses override the virtuals and call the protected helpers so the
/// fetch and show are tracked and callbacks fire; one fetch and one show at a time.
/// </summary>
public abstract class FAASystem : MonoBehaviour
{
	public FAAManager.Settings settings { get; set; }

	public bool isFetchingAd { get; private set; }

	protected bool isShowingAd { get; private set; }

	private Action<bool, string> _fetchAdAction;
	private Action<bool, int, string> _showVideoAdAction;

	protected virtual void Awake()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual void Init()
	{
	}

	/// <summary>
	/// age and gender may be null when unknown.
	/// </summary>
	public virtual void SetUserInfo(string userId, int? age, string gender)
	{
	}

	public virtual void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
	{
	}

	/// <summary>
	/// Returns false when the fetch could not begin; the callback then never fires. It gets success
	/// and the ad space.
	/// </summary>
	public virtual bool FetchAd(string space, FAA.AdType adType, Action<bool, string> onCompletionAction)
	{
		return false;
	}

	/// <summary>
	/// Returns false when no fetched ad could be shown; the callback then never fires. It gets
	/// success, how much of the video played (0 to 100) and the ad space.
	/// </summary>
	public virtual bool ShowVideoAd(string space, Action<bool, int, string> onCompletionAction)
	{
		return false;
	}

	// helpers
	protected void INIT()
	{
		if (settings.debugLogging)
		{
			D.Log("FAA Init " + settings);
		}
	}

	protected void LOG_EVENT(string eventName, Dictionary<string, string> parameters)
	{
		if (settings.debugLogging)
		{
			D.Log("FAA LogEvent \"" + eventName + "\" " + (parameters == null ? 0 : parameters.Count));
		}
	}

	protected void FETCH_AD_BEGIN(string space, Action<bool, string> action)
	{
		if (settings.debugLogging)
		{
			D.Log("FAA FetchAd \"" + space + "\"");
		}
		isFetchingAd = true;
		_fetchAdAction = action;
	}

	protected void FETCH_AD_END(bool success, string space)
	{
		if (settings.debugLogging)
		{
			D.Log("FAA FetchAd \"" + space + "\" " + success);
		}
		// Cleared before the callback, so the callback may start the next fetch.
		isFetchingAd = false;
		Action<bool, string> action = _fetchAdAction;
		_fetchAdAction = null;
		if (action != null)
		{
			action(success, space);
		}
	}

	protected void SHOW_VIDEO_AD_BEGIN(string space, Action<bool, int, string> action)
	{
		if (settings.debugLogging)
		{
			D.Log("FAA ShowVideoAd \"" + space + "\"");
		}
		isShowingAd = true;
		_showVideoAdAction = action;
	}

	protected void SHOW_VIDEO_AD_END(bool success, int percentage, string space)
	{
		if (settings.debugLogging)
		{
			D.Log("FAA ShowVideoAd \"" + space + "\" " + success + " " + percentage + "%");
		}
		isShowingAd = false;
		Action<bool, int, string> action = _showVideoAdAction;
		_showVideoAdAction = null;
		if (action != null)
		{
			action(success, percentage, space);
		}
	}
}
