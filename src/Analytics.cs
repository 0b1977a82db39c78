/*
 * Turns game events into analytics events. In Start it records the app version, data version and
 * test flag, sends the user id, subscribes to static events across the game, and logs a boot
 * event. Each handler clears the shared parameter dictionary, adds its own keys and calls
 * LogEvent, which appends three common keys and hands the name and dictionary to the analytics
 * system. Some handlers only snapshot state, such as currencies before a race or a purchase, for a
 * later event to report. Subscriptions made in Start are paired with removals in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Analytics : MyMonoBehaviour {

    /// <summary>
    /// Set in Awake; if several instances wake, the last one is kept.
    /// </summary>
    public static Analytics instance { get; private set; }

    /// <summary>
    /// Reused for every event. Because Dictionary.Add throws on a duplicate key, each event must
    /// start with ClearParams and must never add Version, Data or IsTest itself.
    /// </summary>
    private Dictionary<string,string> _eventParams;
    private string[] _eventNames;

    /// <summary>
    /// Snapshots taken on Idle_To_Playing and read when the race ends.
    /// </summary>
    private int _nutsBeforeRace;
    private int _spannersBeforeRace;
    /// <summary>
    /// Snapshots taken when a store purchase starts; they are reported as the old balances when it
    /// succeeds.
    /// </summary>
    private int _nutsBeforePurchase;
    private int _spannersBeforePurchase;
    /// <summary>
    /// Counts spanners spent only while in the SaveMe state; reset at race start.
    /// </summary>
    private int _spannersSpentDuringRace;
    private int _multiplierBeforeRace;
    /// <summary>
    /// The last chunk the car entered, used to name where a death happened; null until the first
    /// chunk is entered.
    /// </summary>
    private Chunk _lastChunkEntered;

    private string _version;
    private string _data;
    private bool _isTest = true;

    #region event names

    /// <summary>
    /// The names sent to analytics are these member names as written, via ToString in Awake, so
    /// renaming a member changes the reported event name.
    /// </summary>
    private enum EVENT {
        GAME_OVER_PART1,    //  score, time, start price nuts, start cost spanners, run nuts, run spanners 
        GAME_OVER_PART2,    //  spanners spent, multiplier plus used, indestructible used, personal best score, personal best time, num games played
        GAME_OVER_PART3,    //  multiplier level, mega nut level, rocket robin level, vacuum level, score doubler level, daily cogs held, weekly helmets held

        MISSION_COMPLETED,  //  mission id, iteration, (payToSkip, nuts spent)
        MISSIONS_PAGE_OPENED,   // <nothing>
        DAILY_PAGE_OPENED,
        MATES_PAGE_OPENED,
        GARAGE_CAR_PAGE_OPENED,
        GARAGE_HELMET_PAGE_OPENED,
        STATS_PAGE_OPENED,
        BOOSTS_PAGE_OPENED,
        BANK_PAGE_OPENED,
        SETTINGS_PAGE_OPENED,
        SOCIALGAMING_BUTTON_PRESSED,
        PROMOCODE_BUTTON_PRESSED,
        PROMOCODE_COMPLETED, // name
        VIDEO_LINK_WATCHED, // url

        IAP_SUMMARY,
        BOUGHT_NUTDOUBLER,
        BOUGHT_REMOVEADDS,
        BOUGHT_NUTS,
        BOUGHT_SPANNERS,

        GETFREESTUFF_OPENED,
        MEGANUT_UPGRADED,
        ROCKETROBIN_UPGRADED,
        NUTVACUUM_UPGRADED,
        SCOREDOUBLER_UPGRADED,
        INDESTRUCTIBLE_PURCHASED,    // new total
        MULTIPLIERPLUS5_PURCHASED,    // new total
        FRIDGE_PURCHASED,
        HELMET_PURCHASED,
        CAR_PURCHASED,

        DAILY_REWARD_GAINED,  
        WEEKLY_CHALLENGE_BEATEN,

        DEATH,  // chunk

        RECEIVED_LOCAL_NOTIFICATION,
        BOOTED_UP,  // time of day, weekday
        CTA, // appearance, tap
        IOS_IAP,
    };

    #endregion

    protected override void Awake() {
        base.Awake();
        instance = this;

        // Capacity 10 matches the largest events here, for example GAME_OVER_PART3 with seven keys
        // plus the three common ones. It is only an initial size, not a limit.
        _eventParams = new Dictionary<string, string>(10);

        // Names are cached once so LogEvent can index the array by the enum's integer value. This
        // works because EVENT has no explicit values and so runs from 0 to count minus 1.
        Array arr = Enum.GetValues(typeof(EVENT));
        _eventNames = new string[arr.Length];
        foreach (EVENT evt in arr) {
            _eventNames[(int)evt] = evt.ToString();
        }
    }

    IEnumerator Start() {
        yield return null; // so that DataDownload.Awake() is executed

        _version = AndroidUtils.version;

        if (DataDownload.instance != null && DataDownload.instance.isValid) {
            _data = DataDownload.instance.GetVersion();
        } else {
            // Used when the download object is missing or not valid.
            _data = "0000000000";
        }

        _isTest = LiveOrTest.isTest;
        // The device identifier is sent as the user id; age and gender are left null.
        string id = SystemInfo.deviceUniqueIdentifier;
        int? age = null;
        string gender = null;

        FAAManager.system.SetUserInfo(id, age, gender);

        GameStateManager.onGameStateTransition += OnGameStateTransition;
        ChunkManager.onPlayerCarDidEnterChunk += OnPlayerCarDidEnterChunk;
        PlayerCar.onEvent += OnPlayerCarEvent;
        CurrentGame.onMetricChanged += OnMetricChanged;
        PowerupManager.onPowerupLevelChanged += OnPowerupLevelChanged;
        Achievements.onCompleted += OnAchievementCompleted;
        UI.onChangeScreenBegan += OnChangeScreenBegan;
        UITab.onShowTab += OnShowTab;
        ShopIAP.onPurchaseProductStarted += OnPurchaseProductStarted;
        ShopIAP.onPurchaseProductEnded += OnPurchaseProductEnded;
        BoostsTab.onBuySingleUseItem += OnBuySingleUseItem;
        BoostsTab.onBuyPowerupItem += OnBuyPowerupItem;
        GarageTab.onSwitchedToCarMode += OnSwitchedToCarMode;
        GarageTab.onSwitchedToDriverMode += OnSwitchedToDriverMode;
        GarageTab.onViewedVideo += OnViewedVideo;
        InfoPopup.onViewedVideo += OnViewedVideo;
        SettingsTab.onSocialGamingButton += OnSocialGamingButton;
        SettingsTab.onPromoCodeButton += OnPromoCodeButton;
        Missions.onMissionCompleted += OnMissionCompleted;
        PromoCodes.onCodeAccepted += OnPromoCodeAccepted;
        Currency.onBalanceChanged += OnBalanceChanged;
        MysteryBoxReward.onGiveReward += OnGiveMysteryBoxReward;
        DailyChallenge.onCompleted += OnDailyChallengeCompleted;
        WeeklyChallenge.onCompleted += OnWeeklyChallengeCompleted;

        // Logged last, after the version, data and test fields are set, since LogEvent reads them.
        BootedUp();
    }

    /// <summary>
    /// Removes every handler added in Start. The events are static, so without this they would keep
    /// calling into a destroyed object.
    /// </summary>
    void OnDestroy() {
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
        ChunkManager.onPlayerCarDidEnterChunk -= OnPlayerCarDidEnterChunk;
        PlayerCar.onEvent -= OnPlayerCarEvent;
        CurrentGame.onMetricChanged -= OnMetricChanged;
        PowerupManager.onPowerupLevelChanged -= OnPowerupLevelChanged;
        Achievements.onCompleted -= OnAchievementCompleted;
        UI.onChangeScreenBegan -= OnChangeScreenBegan;
        UITab.onShowTab -= OnShowTab;
        ShopIAP.onPurchaseProductStarted -= OnPurchaseProductStarted;
        ShopIAP.onPurchaseProductEnded -= OnPurchaseProductEnded;
        BoostsTab.onBuySingleUseItem -= OnBuySingleUseItem;
        BoostsTab.onBuyPowerupItem -= OnBuyPowerupItem;
        GarageTab.onSwitchedToCarMode -= OnSwitchedToCarMode;
        GarageTab.onSwitchedToDriverMode -= OnSwitchedToDriverMode;
        GarageTab.onViewedVideo -= OnViewedVideo;
        InfoPopup.onViewedVideo -= OnViewedVideo;
        SettingsTab.onSocialGamingButton -= OnSocialGamingButton;
        SettingsTab.onPromoCodeButton -= OnPromoCodeButton;
        Missions.onMissionCompleted -= OnMissionCompleted;
        PromoCodes.onCodeAccepted -= OnPromoCodeAccepted;
        Currency.onBalanceChanged -= OnBalanceChanged;
        MysteryBoxReward.onGiveReward -= OnGiveMysteryBoxReward;
        DailyChallenge.onCompleted -= OnDailyChallengeCompleted;
        WeeklyChallenge.onCompleted -= OnWeeklyChallengeCompleted;
    }

    //  PUBLIC

    public void GetFreeStuffOpened() {
        ClearParams();
        LogEvent(EVENT.GETFREESTUFF_OPENED);
    }

    /// <summary>
    /// Called by other game code rather than by an event; the car id is sent by enum name along
    /// with the nut cost.
    /// </summary>
    public void CarPurchased(PlayerCarId id, int cost) {
        ClearParams();
        AddParam("Id", id.ToString());
        AddParam("Nuts", cost);
        LogEvent(EVENT.CAR_PURCHASED);
    }

    public void HelmetPurchased(PlayerCarDriverId id, int cost) {
        ClearParams();
        AddParam("Id", id.ToString());
        AddParam("Nuts", cost);
        LogEvent(EVENT.HELMET_PURCHASED);
    }

    /// <summary>
    /// CTAShow and CTAClick share the CTA event and differ only in the key, Show or Click, so
    /// reports can split appearances from taps.
    /// </summary>
    public void CTAShow(CTAMode mode) {
        ClearParams();
        AddParam("Show", mode.ToString());
        LogEvent(EVENT.CTA);
    }

    public void CTAClick(CTAMode mode) {
        ClearParams();
        AddParam("Click", mode.ToString());
        LogEvent(EVENT.CTA);
    }

    //  ON EVENT

    private void BootedUp() {
        // Logs the local time-of-day bucket and weekday once per Start.
        ClearParams();

        AddParamForTimeOfDay();
        AddParamForDayOfWeek();

        LogEvent(EVENT.BOOTED_UP);
    }

    private void AddParamForDayOfWeek() {
        DateTime now = DateTime.Now;
        // DayOfWeek.ToString gives the English name, such as Monday.
        AddParam("DayOfWeek", now.DayOfWeek.ToString());
    }

    /// <summary>
    /// Buckets the local hour into three-hour ranges. For example, 14:30 has Hour 14, fails every
    /// check up to &lt; 12 and passes &lt; 15, giving Noon-3pm.
    /// </summary>
    private void AddParamForTimeOfDay() {
        DateTime now = DateTime.Now;
        if (now.Hour < 6) {
            AddParam("TimeOfDay", "Midnight-6am");
        } else if (now.Hour < 9) {
            AddParam("TimeOfDay", "6am-9am");
        } else if (now.Hour < 12) {
            AddParam("TimeOfDay", "9am-Noon");
        } else if (now.Hour < 15) {
            AddParam("TimeOfDay", "Noon-3pm");
        } else if (now.Hour < 18) {
            AddParam("TimeOfDay", "3pm-6pm");
        } else if (now.Hour < 21) {
            AddParam("TimeOfDay", "6pm-9pm");
        } else {
            AddParam("TimeOfDay", "9pm-Midnight");
        }
    }

    private void OnGameStateTransition(GameStateTransition transition) {
        CurrentGame g = CurrentGame.instance;
        switch (transition) {
            // Snapshots balances and the multiplier at race start and resets the SaveMe spanner
            // counter.
            case GameStateTransition.Idle_To_Playing:
                _nutsBeforeRace = Currency.instance.nuts;
                _spannersBeforeRace = Currency.instance.spanners;
                _spannersSpentDuringRace = 0;
                _multiplierBeforeRace = Multiplier.instance.GetCurrent();
                break;

            // Both ways a race can end log the same three events, each built from a freshly
            // cleared dictionary.
            case GameStateTransition.SaveMe_To_Ended:
            case GameStateTransition.Playing_To_Ended:
                //  GAME_OVER_PART1
                ClearParams();
                // Integer division truncates before the value is multiplied back, so 12345 points
                // report as 12000 and 87 seconds as 80.
                AddParam("ScoreNear1000", (g.points / 1000) * 1000);
                AddParam("TimeNear10", (g.seconds / 10) * 10);
                // Start balances use the race-start snapshots, rounded down to 100 nuts and 5
                // spanners; for example, 437 nuts report as 400.
                AddParam("NutsAtStartNear100", (_nutsBeforeRace / 100) * 100);
                AddParam("SpannersAtStartNear5", (_spannersBeforeRace / 5) * 5);
                AddParam("NutsCollectedNear10", (g.nuts / 10) * 10);
                AddParam("SpannersCollected", g.spannerCount);
                LogEvent(EVENT.GAME_OVER_PART1);

                //  GAME_OVER_PART2

                ClearParams();
                AddParam("SpannersSpent", _spannersSpentDuringRace);
                AddParam("ScoreMultiplierPlus5Used", g.plus5);
                AddParam("IndestructiblesUsed", g.shieldCount);
                AddParam("HighScoreNear1000", (PersistentData.lifetime.maxScore / 1000) * 1000);
                AddParam("BestTimeNear10", (PersistentData.lifetime.maxSeconds / 10) * 10);
                AddParam("TotalGamesPlayed", PersistentData.lifetime.games);
                LogEvent(EVENT.GAME_OVER_PART2);

                // GAME_OVER_PART3
                ClearParams();
                // Reports the multiplier captured at race start, not the current one.
                AddParam("MultiplierLevel", _multiplierBeforeRace);
                AddParam("MegaNutLevel", PowerupManager.instance.GetLevel(PowerupType.MegaNut));
                AddParam("RocketRobinLevel", PowerupManager.instance.GetLevel(PowerupType.RocketRobin));
                AddParam("VacuumLevel", PowerupManager.instance.GetLevel(PowerupType.Hoover));
                AddParam("ScoreDoublerLevel", PowerupManager.instance.GetLevel(PowerupType.MultiplierTimes2));
                AddParam("DailyCogsHeld", PersistentData.dailyChallenge.cogsCollected);
                AddParam("WeeklyHelmetsHeld", PersistentData.weeklyChallenge.helmetsCollected);
                LogEvent(EVENT.GAME_OVER_PART3);
                break;
        }
    }

    private void OnPlayerCarDidEnterChunk(Chunk chunk, Chunk previous) {
        // Tracks only the latest chunk; the previous chunk is ignored.
        _lastChunkEntered = chunk;
    }

    private void OnPlayerCarEvent(PlayerCarEvent e) {
        // Deaths while the shield is active are not logged, and the chunk name is empty if no
        // chunk has been entered yet.
        if (e == PlayerCarEvent.HitDeath && !Shield.instance.isActive) {
            ClearParams();
            AddParam("Chunk", _lastChunkEntered == null ? string.Empty : _lastChunkEntered.name);
            LogEvent(EVENT.DEATH);
        }
    }

    /// <summary>
    /// Handlers with empty bodies are still subscribed and unsubscribed like the rest.
    /// </summary>
    private void OnMetricChanged(CurrentGameMetric m, int from, int to, object context) {
    }

    private void OnPowerupLevelChanged(PowerupType type, int level) {
    }

    private void OnAchievementCompleted(int index) {
    }

    private void OnChangeScreenBegan(UIScreen fromScreen, UIScreen toScreen) {
    }

    /// <summary>
    /// Parameters are cleared for every tab, but only the listed tab ids log an event; any other
    /// tab logs nothing.
    /// </summary>
    private void OnShowTab(UITab tab) {
        ClearParams();
        switch (tab.id) {
            case UI.Id.Missions: LogEvent(EVENT.MISSIONS_PAGE_OPENED); break;
            case UI.Id.Daily: LogEvent(EVENT.DAILY_PAGE_OPENED); break;
            case UI.Id.Mates: LogEvent(EVENT.MATES_PAGE_OPENED); break;
            case UI.Id.Stats: LogEvent(EVENT.STATS_PAGE_OPENED); break;
            case UI.Id.Boosts: LogEvent(EVENT.BOOSTS_PAGE_OPENED); break;
            case UI.Id.Bank: LogEvent(EVENT.BANK_PAGE_OPENED); break;
            case UI.Id.Settings: LogEvent(EVENT.SETTINGS_PAGE_OPENED); break;
        }
    }

    /// <summary>
    /// Only stores balances; OnPurchaseProductEnded reads them as the old amounts.
    /// </summary>
    private void OnPurchaseProductStarted(IAP.Product product) {
        _nutsBeforePurchase = Currency.instance.nuts;
        _spannersBeforePurchase = Currency.instance.spanners;
    }

    private void OnPurchaseProductEnded(IAP.Product product, IAP.PurchaseResult result) {
        // Results other than success log nothing and leave the lifetime counters unchanged.
        if (result == IAP.PurchaseResult.Succeeded) {
            ConfigData_Shop_Item data = Shop.instance.FindIAPItemWithProductId(product.id);
            // Added before logging, so LifetimeTotalIAPValue already includes this purchase.
            PersistentData.lifetime.iapTotalTiers += data.iapTier;

            // Counts whole days between midnight of the stored first-play date and the local time
            // now. For example, first playing on the 1st and buying on the 10th at noon gives 9.5
            // days, reported as 9.
            DateTime started = new DateTime(PersistentData.lifetime.yearFirstPlayed, PersistentData.lifetime.monthFirstPlayed, PersistentData.lifetime.dayFirstPlayed);
            DateTime now = DateTime.Now;
            TimeSpan diff = now.Subtract(started);

            ClearParams();

            AddParam("DaysSinceFirstPlayed", diff.Days);
            AddParam("ProductID", product.id);
            AddParam("IAPValue", data.iapTier);
            AddParam("LifetimeTotalIAPValue", PersistentData.lifetime.iapTotalTiers);
            AddParam("LifetimeNutsBought", 0);
            AddParam("LifetimeSpannersBought", 0);
            // Reports Store if the pitstop screen is current, otherwise Prompt.
            AddParam("WhereFrom", UI.instance.currentScreen == UI.instance.pitstopScreen ? "Store" : "Prompt");

            LogEvent(EVENT.IAP_SUMMARY);

            // The id checks come before the category checks, so these two items never count as nut
            // or spanner purchases.
            if (data.id.IsSameAs("NutDoubler")) {
                ClearParams();
                LogEvent(EVENT.BOUGHT_NUTDOUBLER);
            } else if (data.id.IsSameAs("RemoveAds")) {
                ClearParams();
                LogEvent(EVENT.BOUGHT_REMOVEADDS);
            } else if (data.categoryId == ShopCategoryId.Nuts) {
                // Lifetime nut counters are bumped before logging, so the event reports totals
                // that include this purchase; the spanner branch does the same.
                PersistentData.lifetime.iapNutPurchases += 1;
                PersistentData.lifetime.iapNutTiers += data.iapTier;
                ClearParams();
                AddParam("ProductID", product.id);
                AddParam("OldNutsOwned", _nutsBeforePurchase);
                AddParam("NutsPurchased", data.quantity);
                AddParam("NewNutsOwned", Currency.instance.nuts);
                AddParam("LifetimeNumNutPurchases", PersistentData.lifetime.iapNutPurchases);
                AddParam("LifetimeNutIAPValue", PersistentData.lifetime.iapNutTiers);
                LogEvent(EVENT.BOUGHT_NUTS);
            } else if (data.categoryId == ShopCategoryId.Spanners) {
                PersistentData.lifetime.iapSpannerPurchases += 1;
                PersistentData.lifetime.iapSpannerTiers += data.iapTier;
                ClearParams();
                AddParam("ProductID", product.id);
                AddParam("OldSpannersOwned", _spannersBeforePurchase);
                AddParam("SpannersPurchased", data.quantity);
                AddParam("NewSpannersOwned", Currency.instance.spanners);
                AddParam("LifetimeNumSpannerPurchases", PersistentData.lifetime.iapSpannerPurchases);
                AddParam("LifetimeSpannersIAPValue", PersistentData.lifetime.iapSpannerTiers);
                LogEvent(EVENT.BOUGHT_SPANNERS);
            }
        }
    }

    private void OnBuySingleUseItem(BoostType boostType, CurrencyType currencyType, int count) {
        ClearParams();
        // NutsSpent is added only when the item was paid for with nuts.
        if (currencyType == CurrencyType.Nuts) {
            AddParam("NutsSpent", count);
        }
        switch (boostType) {
            case BoostType.IndestructableCar: 
                AddParam("NumNowOwned", PersistentData.boosts.indestructibleCar);
                LogEvent(EVENT.INDESTRUCTIBLE_PURCHASED);
                break;
            case BoostType.MultiplierPlus5: 
                AddParam("NumNowOwned", PersistentData.boosts.multiplierPlus5);
                LogEvent(EVENT.MULTIPLIERPLUS5_PURCHASED);
                break;
            // Mystery box and doubler purchases log nothing here; the mystery box reward is
            // reported separately by OnGiveMysteryBoxReward.
            case BoostType.MysteryBox:
                break;
            case BoostType.NutDoubler:
                break;
        }
    }

    private void OnBuyPowerupItem(PowerupType powerupType, CurrencyType currencyType, int count) {
        // The level is read when the handler runs and reported as ToLevel; only the four listed
        // powerups log an event.
        int level = PowerupManager.instance.GetLevel(powerupType);
        ClearParams();
        AddParam("ToLevel", level);
        if (currencyType == CurrencyType.Nuts) {
            AddParam("NutsSpent", count);
        }
        switch (powerupType) {
            case PowerupType.MegaNut: LogEvent(EVENT.MEGANUT_UPGRADED); break;
            case PowerupType.RocketRobin: LogEvent(EVENT.ROCKETROBIN_UPGRADED); break;
            case PowerupType.Hoover: LogEvent(EVENT.NUTVACUUM_UPGRADED); break;
            case PowerupType.MultiplierTimes2: LogEvent(EVENT.SCOREDOUBLER_UPGRADED); break;
        }
    }

    private void OnSwitchedToCarMode() {
        ClearParams();
        LogEvent(EVENT.GARAGE_CAR_PAGE_OPENED);
    }

    private void OnSwitchedToDriverMode() {
        ClearParams();
        LogEvent(EVENT.GARAGE_HELMET_PAGE_OPENED);
    }

    private void OnViewedVideo(string url) {
        // The URL is sent as given; videos from both the garage and the info popup land here.
        ClearParams();
        AddParam("Url", url);
        LogEvent(EVENT.VIDEO_LINK_WATCHED);
    }

    private void OnSocialGamingButton() {
        ClearParams();
        LogEvent(EVENT.SOCIALGAMING_BUTTON_PRESSED);
    }

    private void OnPromoCodeButton() {
        ClearParams();
        LogEvent(EVENT.PROMOCODE_BUTTON_PRESSED);
    }

    private void OnMissionCompleted(int index, bool skipped) {
        // The set index comes from Missions at the time the event fires.
        int setIndex = Missions.instance.missionSet.index;

        ClearParams();
        // Missions are numbered three per set, so set 2, index 1 gives 2 * 3 + 1 = 7.
        AddParam("MissionID", setIndex * 3 + index);
        AddParam("Iteration", PersistentData.missions.iteration);
        AddParam("PayToSkip", skipped);
        // A skipped mission reports the set's configured skip cost, not a measured balance change.
        if (skipped) {
            AddParam("NutsSpent", Config.missions.missionSetList[setIndex].missionSkipCost);
        } else {
            AddParam("NutsSpent", 0);
        }
        LogEvent(EVENT.MISSION_COMPLETED);
    }

    private void OnPromoCodeAccepted(string code) {
        ClearParams();
        AddParam("PromoCodeText", code);
        LogEvent(EVENT.PROMOCODE_COMPLETED);
    }

    private void OnBalanceChanged(CurrencyType type, int from, int to) {
        // Only spanner decreases during SaveMe are counted; for example, a change from 10 to 7
        // adds 3.
        if (GameStateManager.state == GameState.SaveMe && type == CurrencyType.Spanners && to < from) {
            _spannersSpentDuringRace += from - to;
        }
    }

    private void OnGiveMysteryBoxReward(ConfigData_MysteryBox_Prize prize) {
        // from Pitstop
        if (UI.instance.currentScreen == UI.instance.pitstopScreen) {
            ClearParams();

            ConfigData_Shop_Item d = Shop.instance.FindCategoryItemWithId(ShopCategoryId.SingleUse, "MysteryBox");
            AddParam("NutsSpent", d.cost);
            AddParam("RewardSize", prize.quantity);
            AddParam("RewardType", prize.type.ToString());
            LogEvent(EVENT.FRIDGE_PURCHASED);           
        }
    }

    private void OnDailyChallengeCompleted(int index) {
        ClearParams();
        // Indexes are zero-based, so index 0 reports WhichDay 1.
        AddParam("WhichDay", index + 1);
        AddParam("TotalDailyRewardsGained", PersistentData.dailyChallenge.numCompleted);
        LogEvent(EVENT.DAILY_REWARD_GAINED);
    }

    private void OnWeeklyChallengeCompleted(int index) {
        ClearParams();
        // Uses the same one-based numbering as the daily handler.
        AddParam("WhichWeek", index + 1);
        AddParam("TotalWeeklyRewardsGained", PersistentData.weeklyChallenge.numCompleted);
        LogEvent(EVENT.WEEKLY_CHALLENGE_BEATEN);
    }

    //  ANALYTICS HANDLING

    private void ClearParams() {
        _eventParams.Clear();
    }

    /// <summary>
    /// Every AddParam overload uses Dictionary.Add, which throws ArgumentException if the key is
    /// already present.
    /// </summary>
    private void AddParam(string key, int val) {
        _eventParams.Add(key, val.ToString());
    }

    private void AddParam(string key, long val) {
        _eventParams.Add(key, val.ToString());
    }

    private void AddParam(string key, bool val) {
        // Booleans are sent as Yes or No rather than True or False.
        _eventParams.Add(key, val ? "Yes" : "No");
    }

    private void AddParam(string key, string val) {
        _eventParams.Add(key, val);
    }

    /// <summary>
    /// Appends the common Version, Data and IsTest keys to whatever the caller added, looks up the
    /// cached name and sends the dictionary. Callers must have cleared it first.
    /// </summary>
    private void LogEvent(EVENT e) {
        AddParam("Version", _version);
        AddParam("Data", _data);
        AddParam("IsTest", _isTest);

        // Relies on the array built in Awake, so LogEvent must not run before Awake.
        string name = _eventNames[(int)e];

        Debug.Log("analytics event " + name);

        FAAManager.system.LogEvent(name, _eventParams, false);
    }

    /// <summary>
    /// Calls to this method are compiled out unless UNITY_EDITOR or DEVELOPMENT_BUILD is defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
    private void DumpParams(Dictionary<string, string> p) {
        Prime31.Utils.logObject(p);
    }
}
