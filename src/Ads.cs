/*
 * Decides when to show full-screen ads from several providers, and keeps their ads cached in
 * between. Start waits for saved data, config and the main startup, copies the ad settings,
 * subscribes to game-state and screen-change events and launches a looping cache job. After that,
 * screen changes pick an AdType for each trigger (home, first results, results, pitstop exit) and
 * show it a frame later if that provider has one ready, or a house ad if not. Provider callbacks
 * update per-provider state fields that both the cache loop and the show paths read. Every shown
 * ad goes through OnShowAd, which records the time used for the minimum gap, briefly blocks input
 * and mutes music.
 */
using UnityEngine;
using System;
using System.Collections;
using Common.Support;
using Toolbox;

public class Ads : MySingletonMonoBehaviour<Ads>, IControlPanelDrawer, IControlPanelEventHandler {
    /// <summary>
    /// Placement name passed to every interstitial cache, cached-check and show call.
    /// </summary>
    const string Location = "Main";

    /// <summary>
    /// Provider choices read from config for each ad trigger; None means no provider, which
    /// ShowAdAfterDelay turns into a house ad.
    /// </summary>
    public enum AdType {
        None,
        Chartboost,
        Fuseboxx,
        Vungle,
        Flurry
    };

    /// <summary>
    /// Guards the single Fuseboxx ad: the cache loop requests only from NotAvailable, and show
    /// paths use it only when Available.
    /// </summary>
    enum FuseboxxAdState {
        NotAvailable,        // No ad has been requested or a request failed
        RequestInProgress,   // An ad request is in progress
        Available            // An ad has been loaded and can be shown
    };

    enum FlurryVideoAdState {
        NotAvailable,        // No ad has been fetched or a fetch failed
        FetchInProgress,     // An ad fetch is in progress
        Available            // An ad has been fetched and loaded and can be shown
    };

    FuseboxxAdState _fuseboxxAdState;
    /// <summary>
    /// Set from config in Start and passed to every Flurry fetch and show.
    /// </summary>
    string          _flurryVideoAdSpace = string.Empty;

    [Watch] FlurryVideoAdState _flurryVideoAdState;

    /// <summary>
    /// Set by the Main start event; Start polls it once per frame before reading config.
    /// </summary>
    bool _mainStartDone;

    /// <summary>
    /// Minimum seconds between ads, enforced by isWaitOver.
    /// </summary>
    int _adMinSecs;
    /// <summary>
    /// Lifetime game count needed before any ad or house ad; with 3, the embargo ends once games
    /// reaches 3.
    /// </summary>
    int _adEmbargo;
    AdType _adOnHome;
    /// <summary>
    /// Cleared to None after its first use on the score screen.
    /// </summary>
    AdType _adOnFirstResults;
    AdType _adOnResults;
    AdType _adOnExitPitstop;
    /// <summary>
    /// Shows an ad on every Nth qualifying visit: the counters below count up to these values and
    /// reset to 0, so 0 or 1 means every visit.
    /// </summary>
    int _adOnResultsFreq;
    int _adOnExitPitstopFreq;
    /// <summary>
    /// Counters advance only while canShowAds is true.
    /// </summary>
    int _resultsCounter;
    int _pitstopCounter;

    /// <summary>
    /// True from a CacheInterstitial call until its callback, so several triggers sharing this
    /// provider don't start duplicate caching.
    /// </summary>
    bool _isChartboostAdCaching;
    /// <summary>
    /// Allows one home ad per arrival: cleared when an ad is tried on home, set again when the
    /// player leaves home.
    /// </summary>
    bool _canShowOnHome = true;
    bool _firstTimeOnHome = true;
    /// <summary>
    /// Only meaningful once _numAdsShown is above zero, which isWaitOver checks first.
    /// </summary>
    [Watch] DateTime _whenAdLastShown = default(DateTime);

    /// <summary>
    /// Runs CacheAdsCR; paused during play and resumed when a game ends.
    /// </summary>
    Job _job;
    [Watch] int _numAdsShown;
    bool moreAppsCached;

	void IControlPanelEventHandler.OnEvent(ControlPanelEvent e) {
		if (e == ControlPanelEvent.CachedMoreAds) {
		}
	}

	void IControlPanelDrawer.Draw(Rect r) {
		float h = 0.3f;
		float y = 0.05f;
	}

    [Watch] bool isEmbargoOver { get { return PersistentData.lifetime.games >= _adEmbargo; } }
    [Watch] bool areAdsEnabled { get { return PersistentData.misc.adsEnabled; } }
    /// <summary>
    /// House ads ignore the player's ads setting and need only the embargo and the wait.
    /// </summary>
    [Watch] bool canShowAds    { get { return areAdsEnabled && isEmbargoOver && isWaitOver; } }
    [Watch] bool canShowHouseAds { get { return isEmbargoOver && isWaitOver; } }
    [Watch] bool isWaitOver {
        get {
            // With _adMinSecs 60 and the last ad at time T, ads are allowed once now is later than
            // T plus 60 seconds; before the first ad, the wait is already over.
            return _numAdsShown == 0 || DateTime.Now > _whenAdLastShown.AddSeconds(_adMinSecs);
        }
    }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Removing a handler that was never added has no effect, so this is valid even if Start
    /// stopped early.
    /// </summary>
    void OnDestroy() {
        Main.onStartDone -= OnMainStartDone;
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
        UI.onChangeScreenBegan -= OnChangeScreenBegan;
        FuseboxxSystem.onRequestAd -= OnFuseboxxRequestAd;
        FuseboxxSystem.onCloseAd -= OnFuseboxxCloseAd;
        VGLSystem.onAdPlayed -= OnVungleAdPlayed;
    }

    IEnumerator Start() {
        yield return StartCoroutine(PersistentData.instance.WaitForLoad());

        // With ads disabled, nothing below runs: no handlers, no cache job and no ads this
        // session.
        if (!areAdsEnabled) yield break;

        // Initialise the Config library.
        yield return StartCoroutine(Config.instance.WaitUntilInitialised());

        Main.onStartDone += OnMainStartDone;
        while (!_mainStartDone) yield return null;

        // Settings are copied once, after both config and main startup are ready.
        _adMinSecs           = Config.misc.adMinSecs;
        _adEmbargo           = Config.misc.adEmbargo;
        _adOnHome            = Config.misc.adOnHome;
        _adOnFirstResults    = Config.misc.adOnFirstResults;
        _adOnResults         = Config.misc.adOnResults;
        _adOnResultsFreq     = Config.misc.adOnResultsFreq;
        _adOnExitPitstop     = Config.misc.adOnExitPitstop;
        _adOnExitPitstopFreq = Config.misc.adOnExitPitstopFreq;
        _flurryVideoAdSpace  = Config.misc.flurrySpace;

        GameStateManager.onGameStateTransition += OnGameStateTransition;
        UI.onChangeScreenBegan += OnChangeScreenBegan;
        FuseboxxSystem.onRequestAd += OnFuseboxxRequestAd;
        FuseboxxSystem.onCloseAd += OnFuseboxxCloseAd;

        // Started after the settings above are in place, since CacheAdsCR reads them.
        _job = new Job(this); _job.Run(CacheAdsCR());

        // Home ads of AdType.Vungle are shown by this per-frame poll, which waits for the home
        // screen and an available ad, shows it once and exits.
        while (_adOnHome == AdType.Vungle) {
            if (UI.instance.currentScreen == UI.instance.homeScreen && VGLManager.system.IsAdAvailable()) {
                ShowVungleAd(); break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Caching pauses during play and resumes on either path into Ended.
    /// </summary>
    void OnGameStateTransition(GameStateTransition transition) {
        switch (transition) {
            case GameStateTransition.Idle_To_Playing:     _job.Pause();  break;
            case GameStateTransition.SaveMe_To_Ended:
            case GameStateTransition.Playing_To_Ended:    _job.Resume(); break;
        }
    }

    /// <summary>
    /// Branches are tested in order, so leaving home never triggers an ad and arriving home is
    /// handled before the pitstop and score checks. Each trigger schedules its provider, or falls
    /// back to a house ad when only canShowAds fails.
    /// </summary>
    void OnChangeScreenBegan(UIScreen fromScreen, UIScreen toScreen) {
        MusicController.instance.Unmute();
        if (fromScreen == UI.instance.homeScreen) {
            _canShowOnHome = true;
            _firstTimeOnHome = false;

        } else if (toScreen == UI.instance.homeScreen) {
            if (_canShowOnHome) {
                if (canShowAds) {
                    ShowAdAfterDelay(_adOnHome);
                } else if (canShowHouseAds) {
                    HouseAds.instance.Show();
                }
                // Cleared even if nothing could show, so home gets one attempt per arrival.
                _canShowOnHome = false;
            }

		}else if (fromScreen == UI.instance.pitstopScreen) {
            if (canShowAds) {
                // With frequency 2, the 2nd, 4th and later even-numbered qualifying pitstop exits
                // schedule an ad.
                _pitstopCounter++;
                if (_pitstopCounter >= _adOnExitPitstopFreq) {
                    _pitstopCounter = 0;
                    ShowAdAfterDelay(_adOnExitPitstop);
                }
            } else if (canShowHouseAds) {
                HouseAds.instance.Show();
            }

        } else if (toScreen == UI.instance.scoreScreen) {
            if (canShowAds) {
                // The first-results ad and the regular results ad can both be scheduled on the
                // same arrival.
                if (_adOnFirstResults != AdType.None) {
                    ShowAdAfterDelay(_adOnFirstResults);
                    _adOnFirstResults = AdType.None;    // These once only
                }
                _resultsCounter++;
                if (_resultsCounter >= _adOnResultsFreq) {
                    _resultsCounter = 0;
                    ShowAdAfterDelay(_adOnResults);
                }
            } else if (canShowHouseAds) {
                HouseAds.instance.Show();
            }
        }
    }

    void OnMainStartDone() {
        _mainStartDone = true;
    }

    /// <summary>
    /// Shows on home only if the ad finishes caching while the player is still on home and no home
    /// ad was tried this visit; otherwise the ad stays cached for ShowAdAfterDelay.
    /// </summary>
    void OnChartboostAdCached(bool success, string location) {
        _isChartboostAdCaching = false;
        if (!success || !canShowAds) return;
        if (_adOnHome == AdType.Chartboost && UI.instance.currentScreen == UI.instance.homeScreen && _canShowOnHome) {
            _canShowOnHome = false;
            ShowChartboostAd();
        }
    }

    /// <summary>
    /// Close callbacks undo the input block and mute applied in OnShowAd.
    /// </summary>
    void OnChartboostAdFinished(CB.FinishType type) {
        MyInput.instance.inputDisabled = false;
        MusicController.instance.Unmute();
    }

    /// <summary>
    /// Any finished request resets the state, so a failed one lets the cache loop retry on its next
    /// pass.
    /// </summary>
    void OnFuseboxxRequestAd(bool success, string s) {
        if (success) {
            _fuseboxxAdState = FuseboxxAdState.Available;
        } else {
            _fuseboxxAdState = FuseboxxAdState.NotAvailable;
        }

        if (!success || !canShowAds) return;
        if (_adOnHome == AdType.Fuseboxx && UI.instance.currentScreen == UI.instance.homeScreen && _canShowOnHome) {
            _canShowOnHome = false;
            ShowFuseboxxAd();
        }
    }

    void OnFuseboxxCloseAd() {
        MyInput.instance.inputDisabled = false;
        MusicController.instance.Unmute();
    }

    void OnVungleAdPlayed(int percentage) {
        // The handler is removed on first call, matching the add in ShowVungleAd, so repeated
        // shows don't stack handlers.
        VGLSystem.onAdPlayed -= OnVungleAdPlayed;
        MyInput.instance.inputDisabled = false;
        MusicController.instance.Unmute();
    }

    void OnFlurryVideoAdFetched(bool success, string space) {
        if (success) {
            _flurryVideoAdState = FlurryVideoAdState.Available;
        } else {
            _flurryVideoAdState = FlurryVideoAdState.NotAvailable;
        }

        // Failure doesn't return here, but ShowFlurryVideoAd shows only from Available.
        if (!canShowAds) return;
        if (_adOnHome == AdType.Flurry && UI.instance.currentScreen == UI.instance.homeScreen && _canShowOnHome) {
            _canShowOnHome = false;
            ShowFlurryVideoAd();
        }
    }

    void OnFlurryVideoAdShown(bool success, int percentage, string space) {
        MyInput.instance.inputDisabled = false;
        MusicController.instance.Unmute();

        // A shown ad is spent, so the state returns to NotAvailable and the cache loop fetches a
        // new one.
        _flurryVideoAdState = FlurryVideoAdState.NotAvailable;
    }

    /// <summary>
    /// Re-enables input one second after a show, whether or not a close callback has arrived.
    /// </summary>
    IEnumerator EnableInputCR() {
        yield return new WaitForSeconds(1);
        MyInput.instance.inputDisabled = false;
    }

    /// <summary>
    /// Every 5 seconds it tops up each provider named by any of the four triggers. The state and
    /// in-progress checks stop a provider shared by several triggers from being requested again
    /// while a request is pending.
    /// </summary>
    IEnumerator CacheAdsCR() {
        YieldInstruction wait = new WaitForSeconds(5);
        while (true) {
            // NOTE: We call CacheInterstitial routinely. We could make a better structure to cache only
            //       when we need it.
            if (_adOnHome == AdType.Chartboost) {
                if (!CBManager.system.IsInterstitialCached(Location) && !_isChartboostAdCaching) {
                    CBManager.system.CacheInterstitial(Location, OnChartboostAdCached);
                    _isChartboostAdCaching = true;
                }
            } else if (_adOnHome == AdType.Fuseboxx) {
                if (_fuseboxxAdState == FuseboxxAdState.NotAvailable) {
                    RequestFuseboxxAd();
                }
            } else if (_adOnHome == AdType.Vungle) {

            } else if (_adOnHome == AdType.Flurry) {
                if (_flurryVideoAdState == FlurryVideoAdState.NotAvailable) {
                    FetchFlurryVideoAd();
                }
            }

            if (_adOnFirstResults == AdType.Chartboost) {
                if (!CBManager.system.IsInterstitialCached(Location) && !_isChartboostAdCaching) {
                    CBManager.system.CacheInterstitial(Location, OnChartboostAdCached);
                    _isChartboostAdCaching = true;
                }
            } else if (_adOnFirstResults == AdType.Fuseboxx) {
                if (_fuseboxxAdState == FuseboxxAdState.NotAvailable) {
                    RequestFuseboxxAd();
                }
            } else if (_adOnFirstResults == AdType.Vungle) {

            } else if (_adOnFirstResults == AdType.Flurry) {
                if (_flurryVideoAdState == FlurryVideoAdState.NotAvailable) {
                    FetchFlurryVideoAd();
                }
            }

            if (_adOnResults == AdType.Chartboost) {
                if (!CBManager.system.IsInterstitialCached(Location) && !_isChartboostAdCaching) {
                    CBManager.system.CacheInterstitial(Location, OnChartboostAdCached);
                    _isChartboostAdCaching = true;
                }
            } else if (_adOnResults == AdType.Fuseboxx) {
                if (_fuseboxxAdState == FuseboxxAdState.NotAvailable) {
                    RequestFuseboxxAd();
                }
            } else if (_adOnResults == AdType.Vungle) {

            } else if (_adOnResults == AdType.Flurry) {
                if (_flurryVideoAdState == FlurryVideoAdState.NotAvailable) {
                    FetchFlurryVideoAd();
                }
            }

            if (_adOnExitPitstop == AdType.Chartboost) {
                if (!CBManager.system.IsInterstitialCached(Location) && !_isChartboostAdCaching) {
                    CBManager.system.CacheInterstitial(Location, OnChartboostAdCached);
                    _isChartboostAdCaching = true;
                }
            } else if (_adOnExitPitstop == AdType.Fuseboxx) {
                if (_fuseboxxAdState == FuseboxxAdState.NotAvailable) {
                    RequestFuseboxxAd();
                }
            } else if (_adOnExitPitstop == AdType.Vungle) {

            } else if (_adOnExitPitstop == AdType.Flurry) {
                if (_flurryVideoAdState == FlurryVideoAdState.NotAvailable) {
                    FetchFlurryVideoAd();
                }
            }
            yield return wait;
        }
    }

    void RequestFuseboxxAd() {
        // Set before the request, so later checks in the same pass skip it until
        // OnFuseboxxRequestAd reports.
        _fuseboxxAdState = FuseboxxAdState.RequestInProgress;
        FuseboxxSystem.instance.RequestAd();
    }

    void ShowFuseboxxAd() {
        OnShowAd();
        // A shown ad is used up, so the cache loop requests another.
        _fuseboxxAdState = FuseboxxAdState.NotAvailable;
        FuseboxxSystem.instance.ShowAd();
    }

    void ShowVungleAd() {
        OnShowAd();
        VGLSystem.onAdPlayed += OnVungleAdPlayed;
        VGLManager.system.ShowAd(VGL.AdType.Normal);
    }

    void ShowChartboostAd() {
        // Counted as shown only when the show call succeeded (it fails while nothing is cached).
        if (CBManager.system.ShowInterstitial(Location, OnChartboostAdFinished)) {
            OnShowAd();
        }
    }

    /// <summary>
    /// FetchInProgress is set only when FetchAd accepts the request; a refused fetch leaves
    /// NotAvailable, so the next check retries.
    /// </summary>
    [Tweak] void FetchFlurryVideoAd() {
        if (_flurryVideoAdState == FlurryVideoAdState.NotAvailable) {
            if (FAAManager.system.FetchAd(_flurryVideoAdSpace, FAA.AdType.Fullscreen, OnFlurryVideoAdFetched)) {
                _flurryVideoAdState = FlurryVideoAdState.FetchInProgress;
            }
        }
    }

    /// <summary>
    /// Counted only when the show call succeeds; the state is reset later, in OnFlurryVideoAdShown.
    /// </summary>
    [Tweak] void ShowFlurryVideoAd() {
        if (_flurryVideoAdState == FlurryVideoAdState.Available) {
            if (FAAManager.system.ShowVideoAd(_flurryVideoAdSpace, OnFlurryVideoAdShown)) {
                OnShowAd();
            }
        }
    }

    /// <summary>
    /// Shared bookkeeping for every provider: it bumps the count, stamps the time isWaitOver
    /// measures from, then blocks input and mutes music until a close callback or EnableInputCR.
    /// </summary>
    void OnShowAd() {
        _numAdsShown++;
        _whenAdLastShown = DateTime.Now;

        MyInput.instance.inputDisabled = true;
        StartCoroutine(EnableInputCR());
        MusicController.instance.Mute();
    }

    /// <summary>
    /// Waits one frame, then shows only in Ended or Idle. A provider with nothing ready, or None,
    /// gives a house ad instead; for example, Fuseboxx with RequestInProgress shows a house ad.
    /// </summary>
    void ShowAdAfterDelay(AdType adType) {
        StartCoroutine(Coroutines.WaitForFramesThenDoAction(1, () => {
            if (GameStateManager.state == GameState.Ended || GameStateManager.state == GameState.Idle) {
                if (adType == AdType.Chartboost && CBManager.system.IsInterstitialCached(Location)) {
                    ShowChartboostAd();
                } else if (adType == AdType.Fuseboxx && _fuseboxxAdState == FuseboxxAdState.Available) {
                    ShowFuseboxxAd();
                } else if (adType == AdType.Vungle && VGLManager.system.IsAdAvailable()) {
                    ShowVungleAd();
                } else if (adType == AdType.Flurry && _flurryVideoAdState == FlurryVideoAdState.Available) {
                    ShowFlurryVideoAd();
                } else {
                    HouseAds.instance.Show();
                }
            }
        }));
    }
}
