/*
 * Tracks progress on a fixed table of achievements, keeps it in persisted records and reports it
 * to the social gaming system. Awake builds the table and its id lookup. Start subscribes to game
 * events, waits for the social system and persisted data, then derives in-memory progress. Event
 * handlers call CheckAchievement for counted goals or SetCompleted for one-shot goals; both write
 * the persisted record's int0, comp and rep fields. ReportAchievements then sends percentages for
 * records whose rep flag is clear, or for all of them on the first pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class Achievements : MonoBehaviour
{
    /// <summary>
    /// Used only in test builds, where Start hands it the list of social gaming ids.
    /// </summary>
    [SerializeField] Common.SocialGamingControlPanel socialGamingControlPanel;

    /// <summary>
    /// Raised with the achievement's table index when SetCompleted first marks it completed.
    /// </summary>
    public static System.Action<int> onCompleted;

    //----------------------------------------------------------
    [System.Serializable]
    class Achievement
    {
        /// <summary>
        /// The enum name as text, used as the id when reporting to the social system and when
        /// filling the control panel.
        /// </summary>
        public string socialGamingId;
        public AchievementId id;
        public int threshold;
        /// <summary>
        /// Position in _achievementArray, assigned in Awake; passed to onCompleted and shown by
        /// DevDump.
        /// </summary>
        public int index;
        /// <summary>
        /// In-memory fraction from 0 upward, 1 once completed, recomputed by UpdateProgress from
        /// the persisted record and not saved itself.
        /// </summary>
        public float progress = 0;

        public Achievement(AchievementId id, int threshold)
        {
            this.socialGamingId = id.ToString();
            this.id = id;
            this.threshold = threshold;
        }
    };

    //----------------------------------------------------------
    [SerializeField] Achievement[] _achievementArray;

    //----------------------------------------------------------
    public static Achievements instance { get; private set; }

    //----------------------------------------------------------

    void Awake()
    {
        // The singleton is assigned in Awake, so it is set before this component's Start runs.
        instance = this;

        // A threshold is the count int0 must reach for counted goals; for competitor it is
        // compared with a list size, for mrmultiplier with the current multiplier, and for
        // sevendaysprinter with a streak of days.
        _achievementArray = new Achievement[] {
            //                               id                                       threshold
            new Achievement(AchievementId.rts_ach_firststeps,                   1),
            new Achievement(AchievementId.rts_ach_powerplayer,                  20),
            new Achievement(AchievementId.rts_ach_boostup,                      5),
            new Achievement(AchievementId.rts_ach_stickittothestig,             100),
            new Achievement(AchievementId.rts_ach_jumpingjack,                  1000),
            new Achievement(AchievementId.rts_ach_duck,                         1000),
            new Achievement(AchievementId.rts_ach_banker,                       10000),
            new Achievement(AchievementId.rts_ach_sucker,                       5000),
            new Achievement(AchievementId.rts_ach_helmetcollector,              6),
            new Achievement(AchievementId.rts_ach_centenarian,                  100),
            new Achievement(AchievementId.rts_ach_onemillionclub,               1000000),
            new Achievement(AchievementId.rts_ach_tothemax,                     1),
            new Achievement(AchievementId.rts_ach_racingwithmates,              1),
            new Achievement(AchievementId.rts_ach_savemesaveme,                 3),
            new Achievement(AchievementId.rts_ach_competitor,                   3),
            new Achievement(AchievementId.rts_ach_sevendaysprinter,             7),
            new Achievement(AchievementId.rts_ach_dailyworkout,                 50),
            new Achievement(AchievementId.rts_ach_mrmultiplier,                 30),
        };

        // Cache count
        numAchievements = _achievementArray.Length;

        // Assign indices
        for (int i = 0; i < numAchievements; ++i)
        {
            _achievementArray[i].index = i;
        }

        // Cache in dictionary
        _achievementDic = _achievementArray.ToDictionary(a => a.id);
    }

    //----------------------------------------------------------

    IEnumerator Start()
    {
        // Handlers are attached before the waits below and are removed again in OnDestroy.
        CurrentGame.onMetricChanged += OnMetricChanged;
        CurrentGame.onEvent += OnCurrentGameEvent;
        GameStateManager.onGameStateTransition += OnGameStateTransition;
        PowerupManager.onPowerupLevelChanged += OnPowerupLevelChanged;
        SocialScores.onScoresUpdated += OnScoresUpdated;
        FacebookMe.onBecameValid += OnFacebookMeBecameValid;
        Garage.onSetDriverOwned += OnSetDriverOwned;
        Missions.onGoToNextMissionSet += OnGoToNextMissionSet;
        Tutorial.onActiveStateChanged += OnTutorialActiveStateChanged;
        ChunkManager.onPlayerCarDidExitChunk += OnPlayerCarDidExitChunk;
        SaveMeBox.onSaveMeActivated += OnSaveMeActivated;
        DailyChallenge.onCompleted += OnDailyChallengeCompleted;

        // Wait for social gaming system
        while (null == SocialGamingManager.system)
        {
            // Polls once per frame until the social gaming system exists, since onAuthenticated
            // can only be hooked after that.
            yield return null;
        }

        // Detect authentication
        SocialGamingManager.system.onAuthenticated += OnAuthenticated;

        // Wait for persistent data
        yield return StartCoroutine(PersistentData.instance.WaitForLoad());

        // Update all
        UpdateProgressAll();

        // Just for testing
        if (LiveOrTest.isTest) {
            // Give to control panel
            socialGamingControlPanel.achievementIds =
                (from a in _achievementArray select a.socialGamingId)
                .ToArray();
        }

        yield return null;
    }

    /// <summary>
    /// Removes the static-event handlers added in Start, so those events hold no reference to the
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        CurrentGame.onMetricChanged -= OnMetricChanged;
        CurrentGame.onEvent -= OnCurrentGameEvent;
        GameStateManager.onGameStateTransition -= OnGameStateTransition;
        PowerupManager.onPowerupLevelChanged -= OnPowerupLevelChanged;
        SocialScores.onScoresUpdated -= OnScoresUpdated;
        FacebookMe.onBecameValid -= OnFacebookMeBecameValid;
        Garage.onSetDriverOwned -= OnSetDriverOwned;
        Missions.onGoToNextMissionSet -= OnGoToNextMissionSet;
        Tutorial.onActiveStateChanged -= OnTutorialActiveStateChanged;
        ChunkManager.onPlayerCarDidExitChunk -= OnPlayerCarDidExitChunk;
        SaveMeBox.onSaveMeActivated -= OnSaveMeActivated;
        DailyChallenge.onCompleted -= OnDailyChallengeCompleted;
    }

    //----------------------------------------------------------
    public int numAchievements
    {
        get;
        private set;
    }

    //----------------------------------------------------------
    public void ReportAchievements()
    {
        // While the object is inactive nothing is reported and _forceReport stays set for a later
        // call.
        if (gameObject.activeInHierarchy) {
            for (int i = 0; i < numAchievements; ++i) {
                var a = GetAchievement(i);
                var p = GetPersistentData(a.id);
                // The first pass reports every achievement because _forceReport starts true; later
                // passes send only records whose rep was cleared by a change. Entries at 0% are
                // never sent.
                if (_forceReport || p.rep == 0) {
                    // Report
                    float progress = GetPercentage(a);
                    if (progress > 0) {
                        // rep is set and data saved only on success, so a failed report stays
                        // pending and is tried again on the next call.
                        var success = SocialGamingManager.system.ReportAchievement(a.socialGamingId, progress);
                        if (success) {
                            p.rep = 1;
                            PersistentData.instance.Save();
                        }
                    }
                }
            }
            // Cleared after one pass even if some reports failed; those keep rep 0 and are picked
            // up by the normal rule.
            _forceReport = false;
        }
    }

    //----------------------------------------------------------
    Achievement GetAchievement(int index)
    {
        return _achievementArray[index];
    }

    //----------------------------------------------------------
    Achievement GetAchievement(AchievementId achievementId)
    {
        // The Dictionary indexer throws KeyNotFoundException for an id missing from the table.
        return _achievementDic[achievementId];
    }

    //----------------------------------------------------------
    PersistentDataRoot.Achievements.Achievement GetPersistentData(AchievementId achievementId)
    {
        // Persisted records are looked up by the enum's integer value, not by table index.
        return PersistentData.achievements.GetAchievement((int)achievementId);
    }

    //----------------------------------------------------------
    // Return true if became completed
    bool CheckAchievement(AchievementId achievementId, int increment)
    {
        var a = GetAchievement(achievementId);
        var p = GetPersistentData(a.id);
        // Completed achievements are not counted further and return true again, so a caller cannot
        // tell a fresh completion from an earlier one.
        if (p.comp == 0) {
            return CheckAchievement(a, p, increment);
        }
        else {
            return true;//       already completed
        }
    }

    //----------------------------------------------------------
    // Return true if became completed
    bool CheckAchievement(Achievement achievement, PersistentDataRoot.Achievements.Achievement persistentData, int increment)
    {
        bool completed = false;
        int old = persistentData.int0;
        int thr = achievement.threshold;
        // Example: banker has threshold 10000; with int0 at 9990 an increment of 25 gives 10015,
        // so int0 is capped at 10000 and the achievement completes, while an increment of 5 leaves
        // int0 at 9995 and clears rep so the new progress is reported. A negative increment lowers
        // int0.
        if (old + increment >= thr) {
            // Will complete
            persistentData.int0 = thr;
            // SetCompleted may call ReportAchievements before UpdateProgress below runs; reporting
            // reads the persisted record, not the in-memory progress.
            SetCompleted(achievement);
            completed = true;
        }
        else {
            persistentData.int0 += increment;
            persistentData.rep = 0;//    have changed so can report
        }

        // Set the progress
        UpdateProgress(achievement, persistentData);

        return completed;
    }

    //----------------------------------------------------------
    void UpdateProgress(Achievement achievement, PersistentDataRoot.Achievements.Achievement persistentData)
    {
        // Example: int0 of 3 against threshold 20 gives 0.15; a completed record gives 1 whatever
        // int0 holds.
        achievement.progress =
            (persistentData.comp != 0)
            ? 1
            : ((float)persistentData.int0 / (float)achievement.threshold)
        ;
    }

    //----------------------------------------------------------
    void SetCompleted(Achievement achievement)
    {
        var p = GetPersistentData(achievement.id);
        // The comp check makes the event and report happen once per achievement, however often
        // one-shot handlers call this.
        if (p.comp == 0) {
            // Mark completed and invalidate to re-report progress
            p.comp = 1;
            // Clearing rep makes the 100% value go out on the next report.
            p.rep = 0;
            if (null != onCompleted) {
                onCompleted(achievement.index);
            }
            // Signed in, it is reported at once; otherwise on the next sign-in.
            if (SocialGamingManager.system.IsAuthenticated()) {
                ReportAchievements();
            }
        }
    }

    //----------------------------------------------------------
    float GetPercentage(Achievement achievement)
    {
        var p = GetPersistentData(achievement.id);
        if (p.comp != 0) {
            // Unlike UpdateProgress, the ratio here is clamped to 0..1 before scaling, so the
            // value sent stays within 0..100.
            return 100;
        } else {
            float thr = (float)achievement.threshold;
            float val = (float)p.int0;
            var ratio = val / thr;
            return Mathf.Clamp01(ratio) * 100;
        }
    }

    //----------------------------------------------------------
    void UpdateProgressAll()
    {
        // Rebuilds in-memory progress from persisted data, used after loading and after a reset.
        for (int i = 0; i < numAchievements; ++i) {
            var a = GetAchievement(i);
            var p = GetPersistentData(a.id);
            UpdateProgress(a, p);
        }
    }

    //------------------------------------------------------------------------------------------
    //--------------------------------- INTERACTION HANDLERS -----------------------------------
    //------------------------------------------------------------------------------------------

    //----------------------------------------------------------
    void OnAuthenticated(bool success)
    {
        // On a successful sign-in the banner is enabled before pending reports are sent; a failed
        // sign-in does nothing.
        if (success) {

            // Show
            SocialGamingManager.system.EnableAchievementBanner();
            ReportAchievements();
        }
    }

    //----------------------------------------------------------

    void OnMetricChanged(CurrentGameMetric m, int from, int to, object context)
    {
        // PowerupCount, JumpCount and DuckCount add 1 per change however far the metric moved.
        if (m == CurrentGameMetric.PowerupCount) {
            CheckAchievement(AchievementId.rts_ach_powerplayer, 1);
        }
        else if (m == CurrentGameMetric.Points) {
            // Points and nuts advance by the change in the metric, not by 1.
            CheckAchievement(AchievementId.rts_ach_onemillionclub, to - from);
        }
        else if (m == CurrentGameMetric.Nuts) {
            CheckAchievement(AchievementId.rts_ach_banker, to - from);
            // Nuts count toward sucker only while the Hoover powerup is active.
            if (PowerupManager.instance.IsActive(PowerupType.Hoover)) {
                CheckAchievement(AchievementId.rts_ach_sucker, to - from);
            }
        }
        else if (m == CurrentGameMetric.JumpCount) {
            CheckAchievement(AchievementId.rts_ach_jumpingjack, 1);
        }
        else if (m == CurrentGameMetric.DuckCount) {
            CheckAchievement(AchievementId.rts_ach_duck, 1);
        }
    }

    //----------------------------------------------------------

    void OnCurrentGameEvent(CurrentGameEvent e, object context)
    {
        if (e == CurrentGameEvent.Plus5) {
            CheckAchievement(AchievementId.rts_ach_boostup, 1);
        }
    }

    //----------------------------------------------------------

    void OnGameStateTransition(GameStateTransition transition)
    {
        // Each move from idle to playing counts one run for centenarian and resets the
        // savemesaveme counter, so its three activations have to fall within a single run.
        if (transition == GameStateTransition.Idle_To_Playing) {
            CheckAchievement(AchievementId.rts_ach_centenarian, 1);
            // Reset consecutive Save-Me-Save-Me
            var p = GetPersistentData(AchievementId.rts_ach_savemesaveme);
            p.int0 = 0;

            // 7 Days Sprinter
            // Made in 7 consecutive days
            p = GetPersistentData(AchievementId.rts_ach_sevendaysprinter);
            // For this achievement int0 holds the streak length in days and int1 the day of year
            // of the last counted play.
            if (p.comp == 0) {//     not yet completed
                var a = GetAchievement(AchievementId.rts_ach_sevendaysprinter);
                var nowDateTime = System.DateTime.Now;
                var nowDayOfYear = nowDateTime.DayOfYear;
                if (p.int0 == 0) {
                    // First time
                    p.int0 = 1;
                    p.int1 = nowDayOfYear;
                }
                else {
                    // Several plays on one day leave the streak unchanged; if the last counted day
                    // is neither today nor yesterday, the streak restarts at 1 from today.
                    int lastDay = p.int1;
                    if (lastDay != nowDayOfYear) {
                        // Different day
                        var yesterDateTime = nowDateTime.AddDays(-1);
                        // Comparing with yesterday's day of year covers the new-year rollover: on
                        // 1 January yesterday is day 365 or 366.
                        var yesterDayOfYear = yesterDateTime.DayOfYear;
                        if (lastDay == yesterDayOfYear) {
                            // Yesterday
                            int streak = p.int0;
                            ++streak;
                            int thr = a.threshold;
                            // Example: a streak of 6 last counted yesterday becomes 7, equal to
                            // the threshold, so int0 is set to 7, int1 cleared and the achievement
                            // completed.
                            if (streak == thr) {
                                // Complete
                                p.int0 = thr;
                                p.int1 = 0;
                                SetCompleted(a);
                            }
                            else {
                                p.int0 = streak;
                                p.int1 = nowDayOfYear;
                            }
                        }
                        else {
                            // Reset
                            p.int0 = 1;
                            p.int1 = nowDayOfYear;
                        }
                    }
                }
            }
        }
    }

    //----------------------------------------------------------

    void OnPowerupLevelChanged(PowerupType type, int level)
    {
        // Any powerup type reaching PowerupManager.MaxLevel completes tothemax.
        if (level == PowerupManager.MaxLevel) {
            var a = GetAchievement(AchievementId.rts_ach_tothemax);
            SetCompleted(a);
        }
    }

    //----------------------------------------------------------

    void OnScoresUpdated(List<SocialScores.Score> list)
    {
        var a = GetAchievement(AchievementId.rts_ach_competitor);
        // Completes once the scores list holds at least the threshold number of entries, 3 in the
        // table.
        if (list.Count >= a.threshold) {
            SetCompleted(a);
        }
    }

    //----------------------------------------------------------

    void OnFacebookMeBecameValid()
    {
        var a = GetAchievement(AchievementId.rts_ach_racingwithmates);
        SetCompleted(a);
    }

    //----------------------------------------------------------

    void OnSetDriverOwned(PlayerCarDriverId id)
    {
        // Each driver becoming owned counts one toward the threshold of 6; the driver id is
        // ignored.
        CheckAchievement(AchievementId.rts_ach_helmetcollector, 1);
    }

    //----------------------------------------------------------

    void OnGoToNextMissionSet(int index)
    {
        var a = GetAchievement(AchievementId.rts_ach_mrmultiplier);
        // Completes only when the multiplier equals the threshold exactly at the moment the next
        // mission set is reached.
        if (Multiplier.instance.GetCurrent() == a.threshold) {
            SetCompleted(a);
        }
    }

    //----------------------------------------------------------

    void OnTutorialActiveStateChanged(bool active)
    {
        // The tutorial becoming inactive completes firststeps; becoming active does nothing.
        if (!active) {
            var a = GetAchievement(AchievementId.rts_ach_firststeps);
            SetCompleted(a);
        }
    }

    //----------------------------------------------------------

    void OnPlayerCarDidExitChunk(Chunk exited, Chunk next)
    {
        if (exited.type == ChunkType.StigEnd) {
            // Counted each time the car leaves a chunk of type StigEnd.
            CheckAchievement(AchievementId.rts_ach_stickittothestig, 1);
        }
    }

    //----------------------------------------------------------

    void OnSaveMeActivated()
    {
        // Counts toward a threshold of 3 within the current run, since starting play resets this
        // counter.
        CheckAchievement(AchievementId.rts_ach_savemesaveme, 1);
    }

    void OnDailyChallengeCompleted(int index)
    {
        CheckAchievement(AchievementId.rts_ach_dailyworkout, 1);
    }

    //----------------------------------------------------------

    [ContextMenu("Reset All")]
    void DevResetAll()
    {
        // Clears the persisted records, then refreshes in-memory progress so it matches them.
        PersistentData.achievements.ResetAchievements();
        UpdateProgressAll();
    }

    //----------------------------------------------------------

    [ContextMenu("Dump")]
    void DevDump()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < numAchievements; ++i) {
            var a = GetAchievement(i);
            var p = GetPersistentData(a.id);
            // One block per achievement with its index, id, in-memory progress to two decimals and
            // the comp and rep flags.
            sb.AppendFormat("\n{0} \"{1}\" {2:0.00} comp={3} rep={4}\n", a.index, a.id, a.progress, p.comp, p.rep);
        }
        Alert.instance.Show("Achievements", sb.ToString(), "OK");
    }

    //----------------------------------------------------------

    void DevSetCompleted(int index)
    {
        // Takes a table index, not an AchievementId; an index outside the table throws.
        var a = GetAchievement(index);
        SetCompleted(a);
    }

    //----------------------------------------------------------
    Dictionary<AchievementId, Achievement> _achievementDic;
    /// <summary>
    /// Starts true so the first ReportAchievements pass sends every achievement with progress, not
    /// only those with rep 0.
    /// </summary>
    bool _forceReport = true;
};
