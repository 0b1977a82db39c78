/*
 * Tracks the statistics of one run of play (score, nuts, elapsed time and many per-run counters)
 * and announces the changes through static callbacks. Awake subscribes handlers to game-wide
 * static events, and those handlers increment counters when the player car, pickups, chunks,
 * powerups and props report what happened. A coroutine held in a TaskGroup adds the current
 * multiplier to the score sixteen times a second and counts ticks per lane and per active powerup.
 * Game-state transitions reset, start, pause or resume that coroutine, and the two ending
 * transitions fold the run's totals into PersistentData and save it. Increments during play go out
 * through OnMetricChanged with the old and new values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurrentGame : MonoBehaviour
{
    /// <summary>
    /// Sets the coroutine's rate: with 16, each wait is 1/16 = 0.0625 s and seconds advances once
    /// every 16 iterations.
    /// </summary>
    public static readonly int NumTicksPerSecond = 16;
    /// <summary>
    /// Each nut credited is worth multiplier × 4 points; for example, multiplier 3 with the doubler
    /// owned gives 3 × 2 × 4 = 24 points.
    /// </summary>
    const int NutsScoreFactor = 4;

    static CurrentGame _instance;
    public static CurrentGame instance { get { return _instance; } }

    /// <summary>
    /// Receives the metric, its old value, its new value and an optional context; it is raised only
    /// through OnMetricChanged, which skips it when nothing is subscribed.
    /// </summary>
    public static Action<CurrentGameMetric, int, int, object> onMetricChanged;
    public static Action<CurrentGameEvent, object> onEvent;

    /// <summary>
    /// Wraps the UpdateCR coroutine; DoReset builds a fresh one each time, so its handle changes
    /// between runs.
    /// </summary>
    TaskGroup _taskGroup;
    /// <summary>
    /// Iterations processed since the last reset, excluding tutorial waits; seconds is derived from
    /// it by modulo.
    /// </summary>
    int _iterations;
    /// <summary>
    /// Sampled once in DoReset, so a doubler bought during a run only takes effect after the next
    /// reset.
    /// </summary>
    bool _nutDoublerOwned;

    /// <summary>
    /// These flags become true at most once per run and stay true until DoReset clears them.
    /// </summary>
    public bool plus5 { get; private set; }
    public bool dailyChallenge { get; private set; }
    public bool highScore { get; private set; }
    public bool weeklyChallenge { get; private set; }

    public DateTime dateTime;
    /// <summary>
    /// Sums the nominal wait per counted tick rather than measured time, so paused and tutorial
    /// periods add nothing.
    /// </summary>
    public float duration { get; private set; }
    public int points { get; private set; }
    public int nuts { get; private set; }
    public int seconds { get; private set; }
    public int ticks { get; private set; }
    public int shuttleTicks { get; private set; }
    public int shieldTicks { get; private set; }
    public int jumpCount { get; private set; }
    public int duckCount { get; private set; }
    public int slamCount { get; private set; }
    public int saveMeCount { get; private set; }
    public int x2Count { get; private set; }
    public int shuttleCount { get; private set; }
    public int suckerCount { get; private set; }
    public int megaNutCount { get; private set; }
    public int powerupCount { get; private set; }
    public int uniquePowerupCount { get; private set; }
    public int cogCount { get; private set; }
    public int shieldCount { get; private set; }
    public int spannerCount { get; private set; }
    public int mysteryBoxCount { get; private set; }
    public int laneChangeCount { get; private set; }
    public int leftLaneTicks { get; private set; }
    public int centreLaneTicks { get; private set; }
    public int rightLaneTicks { get; private set; }
    public int crossroadsCount { get; private set; }
    public int crossroadsCrashCount { get; private set; }
    public int caravanCrashCount { get; private set; }
    public int stigDuelCount { get; private set; }
    public int stigCrashCount { get; private set; }
    public int driveOnRampCount { get; private set; }
    public int driveOnCaravanCount { get; private set; }
    public int driveOnParkedCarCount { get; private set; }
    public int driveOnMovingCarCount { get; private set; }
    public int driveOnTrainCount { get; private set; }
    public int bounceOffParkedVehicleCount { get; private set; }
    public int duckUnderCount { get; private set; }

    void Awake()
    {
        // Last instance to wake wins; handlers are subscribed here and removed in OnDestroy.
        _instance = this;

        GameStateManager.onGameStateTransition += OnGameStateTransition;
        NutManager.onCollected += OnNutCollected;
        Pickup.onCollected += OnPickupCollected;
        Shield.onStateChanged += OnShieldStateChanged;
        PlayerCar.onEvent += OnPlayerCarEvent;
        PlayerCar.onDuckedUnder += OnDuckedUnder;
        PlayerCar.onDroveOnTopOf += OnDroveOnTopOf;
        PlayerCar.onCrashedInto += OnCrashedInto;
        PlayerCar.onBouncedOff += OnBouncedOff;
        PlayerCar.onCrashedIntoStig += OnCrashedIntoStig;
        ChunkManager.onChangedLane += OnChangedLane;
        ChunkManager.onPlayerCarDidExitChunk += OnPlayerCarDidExitChunk;
        HudTab.onPlus5Activated += OnPlus5Activated;
        DailyChallenge.onCompleted += OnDailyChallengeCompleted;
        WeeklyChallenge.onCompleted += OnWeeklyChallengeCompleted;
        PowerupManager.onPowerupActivated += OnPowerupActivated;
        Prop.onHitZero += OnPropHitZero;
    }

    /// <summary>
    /// Must mirror the subscriptions in Awake one for one; a handler left on a static delegate
    /// keeps this destroyed object reachable and still called.
    /// </summary>
    void OnDestroy()
    {
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
        NutManager.onCollected -= OnNutCollected;
        Pickup.onCollected -= OnPickupCollected;
        Shield.onStateChanged -= OnShieldStateChanged;
        PlayerCar.onEvent -= OnPlayerCarEvent;
        PlayerCar.onDuckedUnder -= OnDuckedUnder;
        PlayerCar.onDroveOnTopOf -= OnDroveOnTopOf;
        PlayerCar.onCrashedInto -= OnCrashedInto;
        PlayerCar.onBouncedOff -= OnBouncedOff;
        PlayerCar.onCrashedIntoStig -= OnCrashedIntoStig;
        ChunkManager.onChangedLane -= OnChangedLane;
        ChunkManager.onPlayerCarDidExitChunk -= OnPlayerCarDidExitChunk;
        HudTab.onPlus5Activated -= OnPlus5Activated;
        DailyChallenge.onCompleted -= OnDailyChallengeCompleted;
        WeeklyChallenge.onCompleted -= OnWeeklyChallengeCompleted;
        PowerupManager.onPowerupActivated -= OnPowerupActivated;
        Prop.onHitZero -= OnPropHitZero;
    }

    /// <summary>
    /// Loops forever, doing one step per wait in a fixed order: score, high-score check, seconds,
    /// powerup ticks, lane ticks, total ticks, then duration.
    /// </summary>
    IEnumerator UpdateCR()
    {
        int numUpdatesPerSecond = NumTicksPerSecond;
        float fNumUpdatesPerSecond = numUpdatesPerSecond;
        float waitTime = 1.0f / fNumUpdatesPerSecond;
        var wait = new WaitForSeconds(waitTime);

        var chunkManager = ChunkManager.instance;

        int old, m;

        while (true)
        {
            // While the tutorial runs the loop only waits, so no points, ticks, seconds or
            // duration accrue and _iterations does not move.
            if (Tutorial.instance.isActive == true)
            {
                yield return wait;
                continue;
            }

            // At multiplier 2 this adds 2 points per tick, which is 32 points per second at 16
            // ticks.
            m = Multiplier.instance.GetCurrent();
            old = points; points += m; OnMetricChanged(CurrentGameMetric.Points, old, points);

            // Checked only until it first succeeds, so the Highscore event fires at most once per
            // run; the comparison is against the lifetime best, which changes only when a game
            // ends.
            if (highScore == false)
            {
                int bestScore = PersistentData.lifetime.maxScore;
                highScore = points > bestScore;
                if (highScore == true) OnEvent(CurrentGameEvent.Highscore);
            }

            _iterations++;

            // Seconds rises on iterations 16, 32 and so on; a run stopped after 20 counted ticks
            // has seconds at 1.
            if (_iterations % numUpdatesPerSecond == 0)
            {
                CurrentGameMetric m2 = CurrentGameMetric.Seconds; old = seconds; OnMetricChanged(m2, old, ++seconds);
            }

            // Shuttle takes precedence: while it is active, shield ticks are not counted even if
            // the shield is active too.
            if (Shuttle.instance.isActive == true)
            {
                CurrentGameMetric m5 = CurrentGameMetric.ShuttleTicks; old = shuttleTicks; OnMetricChanged(m5, old, ++shuttleTicks);
            }
            else if (Shield.instance.isActive == true)
            {
                CurrentGameMetric m6 = CurrentGameMetric.ShieldTicks; old = shieldTicks; OnMetricChanged(m6, old, ++shieldTicks);
            }

            // Lane values other than these three cases add no lane ticks.
            switch (chunkManager.currentLane)
            {
                case ChunkManager.CurrentLane.Left:
                    CurrentGameMetric m7 = CurrentGameMetric.LeftLaneTicks; old = leftLaneTicks; OnMetricChanged(m7, old, ++leftLaneTicks);
                    break;
                case ChunkManager.CurrentLane.Centre:
                    CurrentGameMetric m8 = CurrentGameMetric.CentreLaneTicks; old = centreLaneTicks; OnMetricChanged(m8, old, ++centreLaneTicks);
                    break;
                case ChunkManager.CurrentLane.Right:
                    CurrentGameMetric m9 = CurrentGameMetric.RightLaneTicks; old = rightLaneTicks; OnMetricChanged(m9, old, ++rightLaneTicks);
                    break;
            }

            // Because ticks and _iterations both advance once per counted iteration and both start
            // at 0, they stay equal.
            CurrentGameMetric m1 = CurrentGameMetric.Ticks; old = ticks; OnMetricChanged(m1, old, ++ticks);

            duration += waitTime;

            yield return wait;
        }
    }

    /// <summary>
    /// Zeroes every counter without raising onMetricChanged, so listeners only see the next change
    /// counting up from 0. The new TaskGroup is created but not started; each caller runs it
    /// afterwards.
    /// </summary>
    void DoReset()
    {
        _iterations = 0;
        _nutDoublerOwned = (0 < BoostsManager.instance.GetCount(BoostType.NutDoubler));
        dateTime = MyDateTime.Now;
        plus5 = false;
        dailyChallenge = false;
        highScore = false;
        weeklyChallenge = false;
        duration = 0;
        points = 0;
        nuts = 0;
        seconds = 0;
        ticks = 0;
        shuttleTicks = 0;
        shieldTicks = 0;
        jumpCount = 0;
        duckCount = 0;
        slamCount = 0;
        saveMeCount = 0;
        x2Count = 0;
        shuttleCount = 0;
        suckerCount = 0;
        megaNutCount = 0;
        powerupCount = 0;
        uniquePowerupCount = 0;
        cogCount = 0;
        shieldCount = 0;
        spannerCount = 0;
        mysteryBoxCount = 0;
        laneChangeCount = 0;
        leftLaneTicks = 0;
        centreLaneTicks = 0;
        rightLaneTicks = 0;
        crossroadsCount = 0;
        crossroadsCrashCount = 0;
        caravanCrashCount = 0;
        stigDuelCount = 0;
        stigCrashCount = 0;
        driveOnRampCount = 0;
        driveOnCaravanCount = 0;
        driveOnParkedCarCount = 0;
        driveOnMovingCarCount = 0;
        driveOnTrainCount = 0;
        bounceOffParkedVehicleCount = 0;
        duckUnderCount = 0;

        // Destroying the previous group first keeps a single coroutine adding to the counters.
        if (_taskGroup != null) _taskGroup.Destroy();
        _taskGroup = new TaskGroup(UpdateCR());
    }

    /// <summary>
    /// Three independent checks run in turn, so Playing_To_Ended both pauses the task in the first
    /// switch and saves the totals in the second.
    /// </summary>
    private void OnGameStateTransition(GameStateTransition transition)
    {
        switch (transition)
        {
            case GameStateTransition.Idle_To_Playing:
                // Run must come after DoReset, because the group it starts is the one DoReset just
                // created.
                DoReset();
                ScoreTable.instance.UpdateTable();
                _taskGroup.Run();
                break;
            case GameStateTransition.Playing_To_Paused:
            case GameStateTransition.Playing_To_SaveMe:
            case GameStateTransition.Playing_To_Ended:
                _taskGroup.Pause();
                break;
            case GameStateTransition.Resuming_To_Playing:
            case GameStateTransition.Resurrecting_To_Playing:
                _taskGroup.Resume();
                break;
            case GameStateTransition.Playing_To_RestartingTutorial:
                _taskGroup.Pause();
                break;
            case GameStateTransition.RestartingTutorial_To_Playing:
                // Unlike the start from idle, a tutorial restart resets and runs without updating
                // the score table.
                DoReset();
                _taskGroup.Run();
                break;
        }

        switch (transition)
        {
            // A run can end straight from play or from the save-me prompt; in the latter case the
            // task was already paused at Playing_To_SaveMe.
            case GameStateTransition.SaveMe_To_Ended:
            case GameStateTransition.Playing_To_Ended:

                // Save
                PersistentData.lifetime.games++;
                // Totals accumulate every game, while the maximums below are replaced only when
                // beaten.
                PersistentData.lifetime.totalScore += points;
                PersistentData.lifetime.totalNuts += nuts;
                PersistentData.lifetime.totalSeconds += seconds;

                // Strictly greater, so tying the best score changes nothing; a new best clears
                // both reported flags so it counts as not yet reported.
                if (points > PersistentData.lifetime.maxScore)
                {
                    PersistentData.lifetime.maxScore = points;
                    PersistentData.lifetime.reportedScoreSG = false;
                    PersistentData.lifetime.reportedScoreFB = false;
                    ScoreTable.instance.UpdateTable();
                }

                if (nuts > PersistentData.lifetime.maxNuts) PersistentData.lifetime.maxNuts = nuts;
                if (seconds > PersistentData.lifetime.maxSeconds) PersistentData.lifetime.maxSeconds = seconds;

                PersistentData.instance.Save(false);

                break;
        }

        // Save-me uses are counted when the car is resurrected, not when the prompt appears.
        if (transition == GameStateTransition.SaveMe_To_Resurrecting)
        {
            CurrentGameMetric m = CurrentGameMetric.SaveMeCount; int old = saveMeCount; OnMetricChanged(m, old, ++saveMeCount);
        }
    }

    /// <summary>
    /// Credits one nut, or two when the doubler was owned at reset, to both the run count and the
    /// currency, then scores it; for example, multiplier 1 without the doubler adds 1 nut and 4
    /// points.
    /// </summary>
    void OnNutCollected()
    {
        int old = nuts;

        int inc = (_nutDoublerOwned == true) ? 2 : 1;

        nuts += inc;
        // Uses the same increment as the run count, so the wallet and the run's nut total grow
        // together.
        Currency.instance.IncreaseBy(CurrencyType.Nuts, inc);
        OnMetricChanged(CurrentGameMetric.Nuts, old, nuts);

        int current = Multiplier.instance.GetCurrent();
        old = points;
        points += (current * inc * NutsScoreFactor);
        OnMetricChanged(CurrentGameMetric.Points, old, points);
    }

    /// <summary>
    /// The first switch counts the pickup by type, and each of the four powerups also raises
    /// powerupCount; a spanner additionally adds one to the spanner currency. Other pickup types
    /// change nothing.
    /// </summary>
    void OnPickupCollected(Pickup pickup)
    {
        switch (pickup.type)
        {
            case PickupType.Cog:
                CurrentGameMetric m1 = CurrentGameMetric.CogCount; int old = cogCount; OnMetricChanged(m1, old, ++cogCount);
                break;
            case PickupType.PowerupHoover:
                CurrentGameMetric m2 = CurrentGameMetric.SuckerCount; old = suckerCount; OnMetricChanged(m2, old, ++suckerCount);
                CurrentGameMetric m3 = CurrentGameMetric.PowerupCount; old = powerupCount; OnMetricChanged(m3, old, ++powerupCount);
                break;
            case PickupType.PowerupRobin:
                CurrentGameMetric m4 = CurrentGameMetric.ShuttleCount; old = shuttleCount; OnMetricChanged(m4, old, ++shuttleCount);
                CurrentGameMetric m5 = CurrentGameMetric.PowerupCount; old = powerupCount; OnMetricChanged(m5, old, ++powerupCount);
                break;
            case PickupType.PowerupMultiplierTimes2:
                CurrentGameMetric m6 = CurrentGameMetric.X2Count; old = x2Count; OnMetricChanged(m6, old, ++x2Count);
                CurrentGameMetric m7 = CurrentGameMetric.PowerupCount; old = powerupCount; OnMetricChanged(m7, old, ++powerupCount);
                break;
            case PickupType.PowerupMegaNut:
                CurrentGameMetric m8 = CurrentGameMetric.MegaNutCount; old = megaNutCount; OnMetricChanged(m8, old, ++megaNutCount);
                CurrentGameMetric m9 = CurrentGameMetric.PowerupCount; old = powerupCount; OnMetricChanged(m9, old, ++powerupCount);
                break;
            case PickupType.Spanner:
                Currency.instance.IncreaseBy(CurrencyType.Spanners, 1);
                CurrentGameMetric m10 = CurrentGameMetric.SpannerCount; old = spannerCount; OnMetricChanged(m10, old, ++spannerCount);
                break;
            case PickupType.MysteryBox:
                CurrentGameMetric m11 = CurrentGameMetric.MysteryBoxCount; old = mysteryBoxCount; OnMetricChanged(m11, old, ++mysteryBoxCount);
                break;
        }

        // Runs after the counts above are updated, so a count of exactly 1 means the first pickup
        // of that kind this run; uniquePowerupCount therefore rises at most once per powerup kind,
        // up to 4.
        switch (pickup.type)
        {
            case PickupType.PowerupHoover:
                if (suckerCount == 1)
                {
                    CurrentGameMetric m = CurrentGameMetric.UniquePowerupCount; int old = uniquePowerupCount; OnMetricChanged(m, old, ++uniquePowerupCount);
                }
                break;
            case PickupType.PowerupRobin:
                if (shuttleCount == 1)
                {
                    CurrentGameMetric m = CurrentGameMetric.UniquePowerupCount; int old = uniquePowerupCount; OnMetricChanged(m, old, ++uniquePowerupCount);
                }
                break;
            case PickupType.PowerupMultiplierTimes2:
                if (x2Count == 1)
                {
                    CurrentGameMetric m = CurrentGameMetric.UniquePowerupCount; int old = uniquePowerupCount; OnMetricChanged(m, old, ++uniquePowerupCount);
                }
                break;
            case PickupType.PowerupMegaNut:
                if (megaNutCount == 1)
                {
                    CurrentGameMetric m = CurrentGameMetric.UniquePowerupCount; int old = uniquePowerupCount; OnMetricChanged(m, old, ++uniquePowerupCount);
                }
                break;
        }
    }

    /// <summary>
    /// Counts each change into the Active state; other state changes are ignored.
    /// </summary>
    void OnShieldStateChanged()
    {
        if (Shield.instance.state == ShieldState.Active)
        {
            CurrentGameMetric m = CurrentGameMetric.ShieldCount; int old = shieldCount; OnMetricChanged(m, old, ++shieldCount);
        }
    }

    void OnPlayerCarEvent(PlayerCarEvent e)
    {
        switch (e)
        {
            case PlayerCarEvent.Jump:
                CurrentGameMetric m1 = CurrentGameMetric.JumpCount; int old = jumpCount; OnMetricChanged(m1, old, ++jumpCount);
                break;
            case PlayerCarEvent.Duck:
                CurrentGameMetric m3 = CurrentGameMetric.DuckCount; old = duckCount; OnMetricChanged(m3, old, ++duckCount);
                break;
            case PlayerCarEvent.Slam:
                CurrentGameMetric m4 = CurrentGameMetric.SlamCount; old = slamCount; OnMetricChanged(m4, old, ++slamCount);
                break;
        }
    }

    void OnDuckedUnder(ObstacleProp prop)
    {
        // Only Duck and DuckJump obstacles count; ducking under any other prop type is ignored.
        if ((prop.type == ObstaclePropType.Duck) || (prop.type == ObstaclePropType.DuckJump))
        {
            CurrentGameMetric m = CurrentGameMetric.DuckUnderCount; int old = duckUnderCount; OnMetricChanged(m, old, ++duckUnderCount);
        }
    }

    /// <summary>
    /// Traffic cars are split by whether their placeholder moves, while sideways traffic cars
    /// always count as parked. Other prop types, such as vans, are not counted here.
    /// </summary>
    void OnDroveOnTopOf(ObstacleProp prop)
    {
        switch (prop.type)
        {
            case ObstaclePropType.Caravan:
                CurrentGameMetric m1 = CurrentGameMetric.DriveOnCaravanCount; int old = driveOnCaravanCount; OnMetricChanged(m1, old, ++driveOnCaravanCount);
                break;
            case ObstaclePropType.TrafficCarSideways:
                CurrentGameMetric m2 = CurrentGameMetric.DriveOnParkedCarCount; old = driveOnParkedCarCount; OnMetricChanged(m2, old, ++driveOnParkedCarCount);
                break;
            case ObstaclePropType.TrafficCar:
                if (prop.placeholder.doesMove == true)
                {
                    CurrentGameMetric m5 = CurrentGameMetric.DriveOnMovingCarCount; old = driveOnMovingCarCount; OnMetricChanged(m5, old, ++driveOnMovingCarCount);
                }
                else
                {
                    CurrentGameMetric m3 = CurrentGameMetric.DriveOnParkedCarCount; old = driveOnParkedCarCount; OnMetricChanged(m3, old, ++driveOnParkedCarCount);
                }
                break;
            case ObstaclePropType.Train:
                CurrentGameMetric m6 = CurrentGameMetric.DriveOnTrainCount; old = driveOnTrainCount; OnMetricChanged(m6, old, ++driveOnTrainCount);
                break;
            case ObstaclePropType.Ramp:
                CurrentGameMetric m4 = CurrentGameMetric.DriveOnRampCount; old = driveOnRampCount; OnMetricChanged(m4, old, ++driveOnRampCount);
                break;
        }
    }

    /// <summary>
    /// Only caravan and big-crossing crashes are counted.
    /// </summary>
    void OnCrashedInto(ObstacleProp prop)
    {
        if (prop.type == ObstaclePropType.Caravan)
        {
            CurrentGameMetric m = CurrentGameMetric.CaravanCrashCount; int old = caravanCrashCount; OnMetricChanged(m, old, ++caravanCrashCount);
        }
        else if (prop.type == ObstaclePropType.BigCrossing)
        {
            CurrentGameMetric m = CurrentGameMetric.CrossroadCrashCount; int old = crossroadsCrashCount; OnMetricChanged(m, old, ++crossroadsCrashCount);
        }
    }

    /// <summary>
    /// Counts bounces off the listed vehicle types only when their placeholder does not move.
    /// </summary>
    void OnBouncedOff(ObstacleProp prop)
    {
        switch (prop.type)
        {
            case ObstaclePropType.Big:
            case ObstaclePropType.TrafficCar:
            case ObstaclePropType.TrafficVan:
            case ObstaclePropType.TrafficTaxi:
            case ObstaclePropType.TrafficLimo:
            case ObstaclePropType.TrafficCarSideways:
            case ObstaclePropType.TrafficVanSideways:
                if (prop.placeholder.doesMove == false)
                {
                    CurrentGameMetric m = CurrentGameMetric.BounceOffParkedVehicleCount; int old = bounceOffParkedVehicleCount; OnMetricChanged(m, old, ++bounceOffParkedVehicleCount);
                }
                break;
        }
    }

    void OnCrashedIntoStig()
    {
        CurrentGameMetric m = CurrentGameMetric.StigCrashCount; int old = stigCrashCount; OnMetricChanged(m, old, ++stigCrashCount);
    }

    void OnChangedLane(ChunkManager.CurrentLane lane)
    {
        // Every reported lane change adds one.
        CurrentGameMetric m = CurrentGameMetric.LaneChangeCount; int old = laneChangeCount; OnMetricChanged(m, old, ++laneChangeCount);
    }

    void OnPlayerCarDidExitChunk(Chunk exited, Chunk next)
    {
        // A duel counts when the car leaves a StigBegin chunk without the shuttle active.
        if ((exited.type == ChunkType.StigBegin) && (false == Shuttle.instance.isActive))
        {
            CurrentGameMetric m = CurrentGameMetric.StigDuelCount; int old = stigDuelCount; OnMetricChanged(m, old, ++stigDuelCount);
        }
    }

    void OnPlus5Activated()
    {
        plus5 = true;
        OnEvent(CurrentGameEvent.Plus5);
    }

    void OnDailyChallengeCompleted(int index)
    {
        dailyChallenge = true;
        OnEvent(CurrentGameEvent.DailyChallenge);
    }

    void OnWeeklyChallengeCompleted(int index)
    {
        weeklyChallenge = true;
        OnEvent(CurrentGameEvent.WeeklyChallenge);
    }

    /// <summary>
    /// Scores the MegaNut reward like collected nuts, except the doubler does not apply; a reward
    /// of 50 at multiplier 2 adds 50 nuts and 50 × 2 × 4 = 400 points.
    /// </summary>
    void OnPowerupActivated(PowerupType type, int ticks)
    {
        if (type == PowerupType.MegaNut)
        {
            int old = nuts;
            int reward = Powerups.instance.GetMegaNutReward();
    
            nuts += reward;
            Currency.instance.IncreaseBy(CurrencyType.Nuts, reward);
            OnMetricChanged(CurrentGameMetric.Nuts, old, nuts);

            int current = Multiplier.instance.GetCurrent();
            old = points;
            points += (current * reward * NutsScoreFactor);
            OnMetricChanged(CurrentGameMetric.Points, old, points);
        }
    }

    void OnPropHitZero(Prop prop)
    {
        // Counts a crossroads when a scenery prop flagged as crossroads reports hitting zero;
        // other props are ignored.
        if (prop is SceneryProp)
        {
            var p = prop as SceneryProp;
            if (p.isCrossroads == true)
            {
                CurrentGameMetric m = CurrentGameMetric.CrossroadCount; int old = crossroadsCount; OnMetricChanged(m, old, ++crossroadsCount);
            }
        }
    }

    /// <summary>
    /// Every call in this class leaves context null.
    /// </summary>
    void OnMetricChanged(CurrentGameMetric metric, int fromValue, int toValue, object context = null)
    {
        if (onMetricChanged != null) onMetricChanged(metric, fromValue, toValue, context);
    }

    void OnEvent(CurrentGameEvent e, object context = null)
    {
        if (onEvent != null) onEvent(e, context);
    }
}
