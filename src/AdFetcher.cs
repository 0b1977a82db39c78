/*
 * Keeps a list of ads from several ad sources and moves each one through a fetch state machine on
 * a repeating coroutine. Callers register an ad by its source key to get an integer id, can set
 * its retry wait, and then call FetchAd. FetchAdsCR moves every ad on by at most one state per
 * pass, starts the request for that ad's source, and raises onAdAvailable with the id when a fetch
 * succeeds. Source callbacks and FetchFuseCR write their results back into the shared ad list by
 * id. The loop starts only once the three source managers exist, and it is paused while a run is
 * being played.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using FuseMisc;
using Common.Support;

[Serializable]
public class AdFetcher : MySingletonMonoBehaviour<AdFetcher>, IControlPanelDrawer, IControlPanelEventHandler
{
	/// <summary>
	/// One registered ad. Only the nested object that matches source is filled in. waitTime is the
	/// retry delay in seconds, and waitTimer counts it down.
	/// </summary>
	[Serializable]
	public class Ad
	{
		[Serializable]
		public class Flurry
		{
			public string space;
			
			public FAA.AdType type;
		}
		
		[Serializable]
		public class Chartboost
		{
			public string location;
		}
		
		[Serializable]
		public class Fuse
		{
			public string zone;
		}
		
		public enum Source
		{
			Unknown,
			Flurry,
			Chartboost,
			Fuse,
			Vungle
		}
		
		/// <summary>
		/// The normal path is Idle → Fetch → Fetching → FetchSucceeded → Available → Idle. A
		/// failure, or a source that is busy, goes FetchFailed or Fetch → Wait → Waiting → Fetch.
		/// Unknown is used only inside FetchFuseCR, to mean no result has come back yet.
		/// </summary>
		public enum State
		{
			Unknown,
			Idle,
			Fetch,
			Fetching,
			FetchSucceeded,
			FetchFailed,
			Available,
			Wait,
			Waiting
		}
		
		public int id;
		
		public float waitTime;
		
		public float waitTimer;
		
		public Ad.Source source;
		
		public Ad.State state;
		
		public Ad.Flurry flurry;
		
		public Ad.Chartboost chartboost;
		
		public Ad.Fuse fuse;
	}
	
	private const float DefaultWaitTime = 5f;
	
	/// <summary>
	/// Ids start here, so 0 can never be a real id. The register methods return 0 to mean a
	/// duplicate.
	/// </summary>
	private const int FirstId = 1000;
	
	private int nextId = FirstId;
	
	/// <summary>
	/// Raised from FetchAdsCR with the ad's id, one pass after that ad's fetch succeeded.
	/// </summary>
	public static Action<int> onAdAvailable;
	
	private string flurrySpace1 = "race the stig - video (store)";
	
	private string flurrySpace2 = "race the stig - video";
	
	private string chartboostLocation1 = "AdFetcher1";
	
	private string chartboostLocation2 = "AdFetcher2";
	
	/// <summary>
	/// Created in Start before the game-state handler is subscribed, so OnGameStateTransition never
	/// sees it null.
	/// </summary>
	private Job _job;
	
	/// <summary>
	/// Replaced with an empty list in Awake, so nothing serialized survives into play. Ads are
	/// never removed, which keeps each id equal to FirstId plus its index.
	/// </summary>
	[SerializeField]
	private List<AdFetcher.Ad> ads;
	
	/// <summary>
	/// The control panel slider value, from 1 to 15 seconds. It is copied onto an ad just before
	/// each panel-driven fetch.
	/// </summary>
	private float waitTime = 5f;
	
	/// <summary>
	/// Ids returned by the panel's register buttons. 0 means that ad is not registered yet.
	/// </summary>
	[Watch]
	private int flurryAd1;
	
	[Watch]
	private int flurryAd2;
	
	[Watch]
	private int chartboostAd1;
	
	[Watch]
	private int chartboostAd2;
	
	[Watch]
	private int fuseAd;
	
	void IControlPanelEventHandler.OnEvent(ControlPanelEvent e)
	{
		if (e == ControlPanelEvent.Register)
		{
			AdFetcher.onAdAvailable = (Action<int>)Delegate.Combine(AdFetcher.onAdAvailable, new Action<int>((int id) =>
			{
			}));
		}
	}

	[Watch]
	public bool isFetchingFlurryAd
	{
		get
		{
			return this.IsFetching(AdFetcher.Ad.Source.Flurry);
		}
	}
	
	[Watch]
	public bool isFetchingChartboostAd
	{
		get
		{
			return this.IsFetching(AdFetcher.Ad.Source.Chartboost);
		}
	}
	
	[Watch]
	public bool isFetchingFuseAd
	{
		get
		{
			return this.IsFetching(AdFetcher.Ad.Source.Fuse);
		}
	}
	
	[Watch]
	public bool isFetchingVungleAd
	{
		get
		{
			return this.IsFetching(AdFetcher.Ad.Source.Vungle);
		}
	}
	
	/// <summary>
	/// Each register button is enabled only while its stored id is 0. A duplicate registration
	/// returns 0, so the button stays enabled. Each fetch button needs a positive id. For
	/// Chartboost it also needs the location not to be cached already.
	/// </summary>
	void IControlPanelDrawer.Draw(Rect r)
	{
		float widthRatio = 0.49f;
		float heightRatio = 0.05f;
		GUILayoutOption[] options = CP.LO(widthRatio, heightRatio);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUI.enabled = true;
		this.waitTime = GUILayout.HorizontalSlider(this.waitTime, 1f, 15f, options);
		GUILayout.Label(this.waitTime.ToString(), options);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUI.enabled = (this.flurryAd1 == 0);
		if (GUILayout.Button("Register Flurry ad (1)\n" + this.flurrySpace1, options))
		{
			this.flurryAd1 = AdFetcher.instance.RegisterFlurryAd(this.flurrySpace1, FAA.AdType.Fullscreen);
		}
		GUI.enabled = (this.flurryAd2 == 0);
		if (GUILayout.Button("Register Flurry ad (2)\n" + this.flurrySpace2, options))
		{
			this.flurryAd2 = AdFetcher.instance.RegisterFlurryAd(this.flurrySpace2, FAA.AdType.Fullscreen);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUI.enabled = (this.flurryAd1 > 0);
		if (GUILayout.Button("Fetch Flurry ad (1)\n" + this.flurrySpace1, options))
		{
			AdFetcher.instance.SetAdWaitTime(this.flurryAd1, this.waitTime);
			AdFetcher.instance.FetchAd(this.flurryAd1);
		}
		GUI.enabled = (this.flurryAd2 > 0);
		if (GUILayout.Button("Fetch Flurry ad (2)\n" + this.flurrySpace2, options))
		{
			AdFetcher.instance.SetAdWaitTime(this.flurryAd2, this.waitTime);
			AdFetcher.instance.FetchAd(this.flurryAd2);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUI.enabled = (this.chartboostAd1 == 0);
		if (GUILayout.Button("Register Chartboost ad (1)\n" + this.chartboostLocation1, options))
		{
			this.chartboostAd1 = AdFetcher.instance.RegisterChartboostAd(this.chartboostLocation1);
		}
		GUI.enabled = (this.chartboostAd2 == 0);
		if (GUILayout.Button("Register Chartboost ad (2)\n" + this.chartboostLocation2, options))
		{
			this.chartboostAd2 = AdFetcher.instance.RegisterChartboostAd(this.chartboostLocation2);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUI.enabled = (this.chartboostAd1 > 0 && !CBManager.system.IsInterstitialCached(this.chartboostLocation1));
		if (GUILayout.Button("Fetch Chartboost ad (1)\n" + this.chartboostLocation1, options))
		{
			AdFetcher.instance.SetAdWaitTime(this.chartboostAd1, this.waitTime);
			AdFetcher.instance.FetchAd(this.chartboostAd1);
		}
		GUI.enabled = (this.chartboostAd2 > 0 && !CBManager.system.IsInterstitialCached(this.chartboostLocation2));
		if (GUILayout.Button("Fetch Chartboost ad (2)\n" + this.chartboostLocation2, options))
		{
			AdFetcher.instance.SetAdWaitTime(this.chartboostAd2, this.waitTime);
			AdFetcher.instance.FetchAd(this.chartboostAd2);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUI.enabled = (this.fuseAd == 0);
		if (GUILayout.Button("Register Fuse ad", options))
		{
			this.fuseAd = AdFetcher.instance.RegisterFuseAd(string.Empty, true);
		}
		GUI.enabled = (this.fuseAd > 0);
		if (GUILayout.Button("Fetch Fuse ad", options))
		{
			AdFetcher.instance.SetAdWaitTime(this.fuseAd, this.waitTime);
			AdFetcher.instance.FetchAd(this.fuseAd);
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Clears the list before Start runs, so registration can only add fresh ads.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.ads = new List<AdFetcher.Ad>();
	}

	private void OnDestroy()
	{
		// A new delegate for the same method and target compares equal, so this removes the
		// handler that Start added.
		GameStateManager.onGameStateTransition = (Action<GameStateTransition>)Delegate.Remove(GameStateManager.onGameStateTransition, new Action<GameStateTransition>(this.OnGameStateTransition));
	}
	
	private IEnumerator Start()
	{
		// Waits one frame at a time until each source manager exists. The fetch loop calls into
		// all three, so it must not start before they do.
		while (!FAAManager.system)
		{
			yield return null;
		}
		while (!CBManager.system)
		{
			yield return null;
		}
		while (!FuseboxxSystem.instance)
		{
			yield return null;
		}
		this._job = new Job(this);
		this._job.Run(this.FetchAdsCR(), null);
		GameStateManager.onGameStateTransition = (Action<GameStateTransition>)Delegate.Combine(GameStateManager.onGameStateTransition, new Action<GameStateTransition>(this.OnGameStateTransition));
		this.Initialised();
		yield return null;
		yield break;
	}
	
	/// <summary>
	/// Returns 0 without adding anything if a Flurry ad with the same space is already registered.
	/// Otherwise it returns the new ad's id.
	/// </summary>
	public int RegisterFlurryAd(string space, FAA.AdType type)
	{
		for (int i = 0; i < this.ads.Count; i++)
		{
			AdFetcher.Ad ad = this.ads[i];
			if (ad.source == AdFetcher.Ad.Source.Flurry && ad.flurry.space.CompareTo(space) == 0)
			{
				return 0;
			}
		}
		AdFetcher.Ad newAd = this.CreateAd();
		newAd.source = AdFetcher.Ad.Source.Flurry;
		newAd.flurry = new AdFetcher.Ad.Flurry();
		newAd.flurry.space = space;
		newAd.flurry.type = type;
		return newAd.id;
	}
	
	public int RegisterChartboostAd(string location)
	{
		for (int i = 0; i < this.ads.Count; i++)
		{
			AdFetcher.Ad ad = this.ads[i];
			if (ad.source == AdFetcher.Ad.Source.Chartboost && ad.chartboost.location.CompareTo(location) == 0)
			{
				return 0;
			}
		}
		AdFetcher.Ad newAd = this.CreateAd();
		newAd.source = AdFetcher.Ad.Source.Chartboost;
		newAd.chartboost = new AdFetcher.Ad.Chartboost();
		newAd.chartboost.location = location;
		return newAd.id;
	}
	
	/// <summary>
	/// When preLoad is true, the zone is preloaded as soon as it is registered, before any fetch is
	/// asked for.
	/// </summary>
	public int RegisterFuseAd(string zone = "", bool preLoad = true)
	{
		for (int i = 0; i < this.ads.Count; i++)
		{
			AdFetcher.Ad ad = this.ads[i];
			if (ad.source == AdFetcher.Ad.Source.Fuse && ad.fuse.zone.CompareTo(zone) == 0)
			{
				return 0;
			}
		}
		AdFetcher.Ad newAd = this.CreateAd();
		newAd.source = AdFetcher.Ad.Source.Fuse;
		newAd.fuse = new AdFetcher.Ad.Fuse();
		newAd.fuse.zone = zone;
		if (preLoad)
		{
			FuseboxxSystem.instance.PreLoadAd(zone);
		}
		return newAd.id;
	}
	
	public int RegisterVungleAd()
	{
		return 0;
	}
	
	/// <summary>
	/// Ids run from FirstId with no gaps, so anything outside [FirstId, FirstId + count) is
	/// ignored. For example, with 3 ads only 1000–1002 pass. Only an Idle ad is moved to Fetch, so
	/// a repeat call during fetching or waiting does nothing.
	/// </summary>
	public void FetchAd(int id)
	{
		if (id < FirstId || id >= FirstId + this.ads.Count)
		{
			return;
		}
		AdFetcher.Ad ad = this.FindAd(id);
		if (ad != null && ad.state == AdFetcher.Ad.State.Idle)
		{
			ad.state = AdFetcher.Ad.State.Fetch;
		}
	}
	
	/// <summary>
	/// The new time takes effect the next time the ad enters Wait. An unknown id is ignored.
	/// </summary>
	public void SetAdWaitTime(int id, float waitTime)
	{
		AdFetcher.Ad ad = this.FindAd(id);
		if (ad != null)
		{
			ad.waitTime = waitTime;
		}
	}
	
	/// <summary>
	/// Appends the ad with the next sequential id, the default 5-second wait, and the Idle state.
	/// </summary>
	private AdFetcher.Ad CreateAd()
	{
		AdFetcher.Ad ad = new AdFetcher.Ad();
		ad.id = this.nextId++;
		ad.waitTime = DefaultWaitTime;
		ad.state = AdFetcher.Ad.State.Idle;
		this.ads.Add(ad);
		return ad;
	}
	
	private AdFetcher.Ad FindAd(int id)
	{
		for (int i = 0; i < this.ads.Count; i++)
		{
			AdFetcher.Ad ad = this.ads[i];
			if (ad.id == id)
			{
				return ad;
			}
		}
		return null;
	}
	
	/// <summary>
	/// True if any ad of this source is in Fetching. The loop uses this to allow only one request
	/// per source at a time.
	/// </summary>
	private bool IsFetching(AdFetcher.Ad.Source source)
	{
		for (int i = 0; i < this.ads.Count; i++)
		{
			AdFetcher.Ad ad = this.ads[i];
			if (ad.source == source && ad.state == AdFetcher.Ad.State.Fetching)
			{
				return true;
			}
		}
		return false;
	}
	
	private void OnGameStateTransition(GameStateTransition transition)
	{
		switch (transition)
		{
		// Pauses the fetch loop when play starts and resumes it when a run ends. Callbacks can
		// still write states in the meantime, and those states are handled after resume.
		case GameStateTransition.Idle_To_Playing:
			this._job.Pause();
			break;
		case GameStateTransition.SaveMe_To_Ended:
		case GameStateTransition.Playing_To_Ended:
			this._job.Resume();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// One pass per frame over every ad, moving each on by at most one state. After a success
	/// callback, Available is reached on the next pass and onAdAvailable fires on the pass after
	/// that.
	/// </summary>
	private IEnumerator FetchAdsCR()
	{
		for (;;)
		{
			yield return null;
			int i = 0;
			while (i < this.ads.Count)
			{
				AdFetcher.Ad ad = this.ads[i];
				switch (ad.state)
				{
				case AdFetcher.Ad.State.Idle:
				{
					break;
				}
				case AdFetcher.Ad.State.Fetch:
				{
					// fetching stays false if the source is busy or is not handled here. The ad
					// then goes to Wait and tries again after its waitTime.
					bool fetching = false;
					if (ad.source == AdFetcher.Ad.Source.Flurry && !this.IsFetching(AdFetcher.Ad.Source.Flurry) && !FAAManager.system.isFetchingAd)
					{
						int adId = ad.id;
						// For Flurry, the fetch counts as started only if FetchAd returns true.
						// The callback looks the ad up again by id and ignores results for any
						// other space.
						fetching = FAAManager.system.FetchAd(ad.flurry.space, ad.flurry.type, delegate(bool success, string space)
						{
							ad = this.FindAd(adId);
							if (space.CompareTo(ad.flurry.space) == 0)
							{
								if (success)
								{
									ad.state = AdFetcher.Ad.State.FetchSucceeded;
								}
								else
								{
									ad.state = AdFetcher.Ad.State.FetchFailed;
								}
							}
						});
					}
					if (ad.source == AdFetcher.Ad.Source.Chartboost && !this.IsFetching(AdFetcher.Ad.Source.Chartboost) && !CBManager.system.isCachingInterstitial)
					{
						int adId = ad.id;
						CBManager.system.CacheInterstitial(ad.chartboost.location, delegate(bool success, string location)
						{
							ad = this.FindAd(adId);
							if (location.CompareTo(ad.chartboost.location) == 0)
							{
								if (success)
								{
									ad.state = AdFetcher.Ad.State.FetchSucceeded;
								}
								else
								{
									ad.state = AdFetcher.Ad.State.FetchFailed;
								}
							}
						});
						// For Chartboost, the caching call is always treated as started.
						fetching = true;
					}
					if (ad.source == AdFetcher.Ad.Source.Fuse && !this.IsFetching(AdFetcher.Ad.Source.Fuse))
					{
						// For Fuse, the request runs on its own coroutine, which writes the result
						// state back once it arrives.
						base.StartCoroutine(this.FetchFuseCR(ad.id));
						fetching = true;
					}
					if (fetching)
					{
						ad.state = AdFetcher.Ad.State.Fetching;
					}
					else
					{
						ad.state = AdFetcher.Ad.State.Wait;
					}
					break;
				}
				case AdFetcher.Ad.State.Fetching:
				{
					break;
				}
				case AdFetcher.Ad.State.FetchSucceeded:
					ad.state = AdFetcher.Ad.State.Available;
					break;
				case AdFetcher.Ad.State.FetchFailed:
					ad.state = AdFetcher.Ad.State.Wait;
					break;
				case AdFetcher.Ad.State.Available:
					if (AdFetcher.onAdAvailable != null)
					{
						AdFetcher.onAdAvailable(ad.id);
					}
					ad.state = AdFetcher.Ad.State.Idle;
					break;
				case AdFetcher.Ad.State.Wait:
					// For example, with waitTime 5, the timer drops by the unscaled frame time on
					// each pass. Time scale and pausing do not slow it. After about 5 seconds it
					// goes below 0 and the ad returns to Fetch.
					ad.waitTimer = ad.waitTime;
					ad.state = AdFetcher.Ad.State.Waiting;
					break;
				case AdFetcher.Ad.State.Waiting:
					ad.waitTimer -= Time.unscaledDeltaTime;
					if (ad.waitTimer < 0f)
					{
						ad.waitTimer = 0f;
						ad.state = AdFetcher.Ad.State.Fetch;
					}
					break;
				}
				i++;
			}
		}
	}
	
	/// <summary>
	/// Waits a frame, then subscribes a handler to the static request event and requests the zone.
	/// It polls every frame until a response comes back, and then unsubscribes. The handler ignores
	/// the zone string, so the first response of any kind decides the result. Until a response
	/// arrives, the ad stays in Fetching.
	/// </summary>
	private IEnumerator FetchFuseCR(int id)
	{
		yield return null;
		AdFetcher.Ad ad = this.FindAd(id);
		AdFetcher.Ad.State result = AdFetcher.Ad.State.Unknown;
		Action<bool, string> onRequestAd = delegate(bool success, string s)
		{
			result = ((!success) ? AdFetcher.Ad.State.FetchFailed : AdFetcher.Ad.State.FetchSucceeded);
		};
		FuseboxxSystem.onRequestAd = (Action<bool, string>)Delegate.Combine(FuseboxxSystem.onRequestAd, onRequestAd);
		FuseboxxSystem.instance.RequestAd(ad.fuse.zone);
		while (result == AdFetcher.Ad.State.Unknown)
		{
			yield return null;
		}
		FuseboxxSystem.onRequestAd = (Action<bool, string>)Delegate.Remove(FuseboxxSystem.onRequestAd, onRequestAd);
		ad.state = result;
		yield break;
	}
}
