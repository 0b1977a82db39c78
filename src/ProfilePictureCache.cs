/*
 * Fetches player profile pictures one at a time and keeps them in memory by player id.
 * RequestPicture queues a Pending request. A task running ProcessRequestsCR picks the next pending
 * one, trying Facebook first and the social gaming system only when it is authenticated and idle.
 * It marks the request InProgress and starts the fetch, whose callback sets Succeeded or Failed.
 * The loop polls that status each frame, stores successes and notifies the request's callback and
 * the static onCached event. Game-state transitions pause the task during play and run it again on
 * pause or game end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfilePictureCache : MonoBehaviour
{
	public class CachedPicture
	{
		public ProfilePictureSource source;
		public string playerId;
		public Texture2D texture;
		
		public CachedPicture(ProfilePictureSource source, string playerId, Texture2D texture)
		{
			this.source = source;
			this.playerId = playerId;
			this.texture = texture;
		}
		
		public override string ToString()
		{
			return String.Format("[ProfilePictureCache.CachedPicture: {0} {1} {2}]", source, playerId, texture);
		}
	}
	
	/// <summary>
	/// A request moves from Pending to InProgress to Succeeded or Failed. Requests are only ever
	/// added to the list, so this status is their whole record.
	/// </summary>
	private enum RequestStatus
	{
		Unknown,
		Pending,
		InProgress,
		Succeeded,
		Failed
	}

	private class Request
	{
		public RequestStatus requestStatus;
		public ProfilePictureSource source;
		public string playerId;
		public Texture2D texture;
		public Action<bool, CachedPicture> onCached;
		
		public Request(ProfilePictureSource source, string playerId, Action<bool, CachedPicture> onCached)
		{
			this.requestStatus = RequestStatus.Pending;
			this.source = source;
			this.playerId = playerId;
			this.texture = null;
			this.onCached = onCached;
		}
		
		public override string ToString()
		{
			return String.Format("[ProfilePictureCache.Request: {0} {1} {2} {3} {4}]", requestStatus, source, playerId, texture, onCached);
		}
	}

	// Instance
	
	private static ProfilePictureCache _instance;
	public static ProfilePictureCache instance
	{
		get
		{
			return _instance;
		}
	}
	
	private List<Request> _requests;
	private Dictionary<string, CachedPicture> _cachedPictures;
	private Task _task;
	
	// Events

	public static Action<bool, CachedPicture> onCached;

	// Internal
	
	private void Awake()
	{
		_instance = this;
		
		_requests = new List<Request>();
		_cachedPictures = new Dictionary<string, CachedPicture>();
	}

	private IEnumerator Start()
	{
		_task = Task.Create(ProcessRequestsCR());
		_task.Run();
		
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		
		yield return null;
	}

	private void OnDestroy()
	{
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
	}
	
	/// <summary>
	/// On returning to the foreground, the paused task resumes only when the game has ended; other
	/// states rely on the transition handler.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if (!isPaused)
		{
			if (GameStateManager.state == GameState.Ended)
			{
				if (_task.state == TaskState.Paused)
				{
					_task.Resume();
				}
			}
		}
	}

	// Public Interface

	public bool RequestPicture(ProfilePictureSource source, string playerId, Action<bool, CachedPicture> onCached = null)
	{
		Request r = _requests.FindFirstOrDefault(e => e.playerId == playerId);
		if (r == null)
		{
			r = new Request(source, playerId, onCached);
			_requests.Add(r);
			return true;
		}

		return false;
	}
	
	public bool IsPicturePending(string playerId)
	{
		Request r = _requests.FindFirstOrDefault(e => (e.playerId == playerId) && (e.requestStatus == RequestStatus.Pending));
		return r != null;
	}
	
	public bool IsPictureInProgress(string playerId)
	{
		Request r = _requests.FindFirstOrDefault(e => (e.playerId == playerId) && (e.requestStatus == RequestStatus.InProgress));
		return r != null;
	}
	
	public bool IsPicturePendingOrInProgress(string playerId)
	{
		return IsPicturePending(playerId) || IsPictureInProgress(playerId);
	}
	
	/// <summary>
	/// Returns null until a request for this id has succeeded.
	/// </summary>
	public CachedPicture FindCachedPicture(string playerId)
	{
		if (_cachedPictures.ContainsKey(playerId))
		{
			return _cachedPictures[playerId];
		}

		return null;
	}

	// Event Handlers

	private void OnGameStateTransition(GameStateTransition transition)
	{
		// Starting or resuming play pauses downloads; pausing or ending the game lets them run.
		switch (transition)
		{
			case GameStateTransition.Idle_To_Playing:
			case GameStateTransition.Paused_To_Resuming:
				_task.PauseIfRunning();
				break;
			case GameStateTransition.Playing_To_Paused:
			case GameStateTransition.SaveMe_To_Ended:
			case GameStateTransition.Playing_To_Ended:
				_task.RunOrResume();
				break;
		}
	}

	// Processing Loop

	private IEnumerator ProcessRequestsCR()
	{
		// Holds the single request being processed; a new one is picked only after it is cleared.
		Request r = null;
		
		while (true)
		{
			if (r == null)
			{
				// Try to make a request from Facebook
				
				if (r == null)
				{
					r = _requests.FindFirstOrDefault(e => (e.requestStatus == RequestStatus.Pending) && (e.source == ProfilePictureSource.Facebook));
				}

				// Try to make a request from SGC
				
				if ((r == null) && SocialGamingManager.system.IsAuthenticated() && !SocialGamingManager.system.isAsyncOperationInProgress)
				{
					r = _requests.FindFirstOrDefault(e => (e.requestStatus == RequestStatus.Pending) && (e.source == ProfilePictureSource.SocialGaming));
				}
				
				// Start request
				
				if (r != null)
				{
					RequestPicture(r);
				}
			}
			else // Request is not null
			{
				// Check for success

				if (r.requestStatus == RequestStatus.Succeeded)
				{
					CachedPicture cachedPicture = new CachedPicture(r.source, r.playerId, r.texture);
					// Dictionary.Add throws on a repeated key. RequestPicture's playerId check
					// means each id is added at most once.
					_cachedPictures.Add(r.playerId, cachedPicture);
					if (r.onCached != null)
						r.onCached(true, cachedPicture);
					if (onCached != null)
						onCached(true, cachedPicture);
					
					r = null;
				}
				else if (r.requestStatus == RequestStatus.Failed)
				{
					// A failed request stays in the list so it is never retried.
					if (r.onCached != null)
						r.onCached(false, null);
					if (onCached != null)
						onCached(false, null);
					
					r = null;
				}
			}

			// One pass per frame, so at most one request starts per frame.
			yield return null;
		}
	}

	// Internal
	
	void RequestPicture(Request request)
	{
		// Marked InProgress before the fetch so the loop does not pick it again while waiting.
		request.requestStatus = RequestStatus.InProgress;

		if (request.source == ProfilePictureSource.Facebook)
		{
			string imageUrl = String.Format("https://graph.facebook.com/{0}/picture?width=160&height=160", request.playerId);
			WWW www = new WWW(imageUrl);
			Action callback = () =>
			{
				if (www.error == null)
				{
					request.requestStatus = RequestStatus.Succeeded;
					request.texture = www.texture;
				}
				else
				{
					request.requestStatus = RequestStatus.Failed;
				}
				www.Dispose();
			};
			StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, FacebookGraphRequestCR(www), callback));
		}
		else if (request.source == ProfilePictureSource.SocialGaming)
		{
			Action<bool, string, Texture2D> callback = (success, s, photo) =>
			{
				if (success)
				{
					request.requestStatus = RequestStatus.Succeeded;
					request.texture = photo;
				}
				else
				{
					request.requestStatus = RequestStatus.Failed;
				}
			};
			// The callback's success flag alone decides the status; the string argument is
			// ignored.
			SocialGamingManager.system.GetPlayerPhoto(request.playerId, callback);
		}
	}
	
	IEnumerator FacebookGraphRequestCR(WWW www)
	{
		// Yielding the WWW waits until its download has finished.
		yield return www;
	}
}
