/*
 * Tracks the player's three active missions: it configures each numbered set, follows game events
 * to count progress, marks missions complete and moves on to the next set. Event subscriptions are
 * made only after persistent data has loaded, and each handler then checks the three slots of
 * missionSet against PersistentData.missions, which holds the counters, streaks and completion
 * flags that survive between sessions. Run-bound missions are armed at run start through
 * doCheckOnThisGame. They are counted either as an absolute per-run value or as a running total,
 * and some are settled when the run ends. Completing a mission queues a notification, checks
 * whether the whole set is done and saves. Set numbers 1 to 30 come first; after that, sets 21 to
 * 30 repeat with targets chosen by the iteration count.
 */
using UnityEngine;
using Common;
using Common.Support;
using System.Collections;
using System.Collections.Generic;

public class Missions : MonoBehaviour, IControlPanelDrawer
{
	/// <summary>
	/// Number of configured sets in the first pass; it is also the point at which the persisted set
	/// index wraps back and the multiplier reward stops.
	/// </summary>
	public static readonly int NumMissionSets = 30;

	/// <summary>
	/// Slot indices for the three missions of a set; SetupMissions passes them to Reset and uses
	/// them to read each slot.
	/// </summary>
	private const int A = 0;
	private const int B = 1;
	private const int C = 2;

	/// <summary>
	/// Developer panel: shows the current set number and lets a typed number between 1 and 50 be
	/// applied, plus a full reset.
	/// </summary>
	void IControlPanelDrawer.Draw(Rect r)
	{
		float width = 0.49f;
		float height = 0.05f;
		GUILayoutOption[] options = CP.LO(width, height);
		
		// GetSetNumber is called on every redraw, so the label follows any change made through the
		// buttons below.
		GUILayout.Label("Current Mission Set Number: " + GetSetNumber());
		GUILayout.BeginHorizontal();
		// IMGUI redraws each frame, so the typed text has to live in a field to persist between
		// frames.
		_setNumber = GUILayout.TextField(_setNumber, options);
		int n = 0;
		// Greys out the change button unless the text parses to a number from 1 to 50 that differs
		// from the current set number; n keeps the parsed value for the click handler below.
		GUI.enabled = int.TryParse(_setNumber, out n) && n > 0 && n <= 50 && (n != GetSetNumber());
		if (GUILayout.Button("Change Mission Set number to " + _setNumber, options))
		{
			DevChangeMissionSetNumber(n);
		}
		GUILayout.EndHorizontal();
		// GUI.enabled is global IMGUI state, so it is restored before the reset button, which must
		// stay clickable.
		GUI.enabled = true;
		if (GUILayout.Button("Reset all", options))
		{
			DevResetAll();
		}
	}

	/// <summary>
	/// Text buffer for the set-number field in Draw; it starts empty, which fails int.TryParse and
	/// keeps the change button disabled.
	/// </summary>
	private string _setNumber = string.Empty;


	/// <summary>
	/// Receives the new 0-based persisted set index after the set has advanced and been set up.
	/// </summary>
	public static System.Action<int> onGoToNextMissionSet;
	/// <summary>
	/// Receives the persisted set index of a set whose three missions are all complete.
	/// </summary>
	public static System.Action<int> onMissionSetCompleted;
	/// <summary>
	/// Receives the slot index and whether the completion came from a skip.
	/// </summary>
	public static System.Action<int, bool> onMissionCompleted;

	public MissionSet missionSet;

	/// <summary>
	/// Per-run monitors counting seconds since the last jump, lane change or nut pickup; they are
	/// zeroed at each run start and by the matching metric.
	/// </summary>
	private int _secondsWithoutJumping;
	private int _secondsWithoutLaneChange;
	private int _secondsWithoutNuts;

	#region Singleton: Missions
	/// <summary>
	/// Set in Awake, so other components can reach it from their own Start or later; if several
	/// instances exist, the last one to wake wins.
	/// </summary>
	public static Missions instance { get { return _instance; } }
	private static Missions _instance = null;
	void Awake() { _instance = this; }
	#endregion
	
	/// <summary>
	/// Runs as a coroutine so that no handler can fire, and SetupMissions cannot read completion
	/// flags, before the persistent data has finished loading.
	/// </summary>
	IEnumerator Start()
	{
		// Wait for the data to be loaded
		yield return StartCoroutine(PersistentData.instance.WaitForLoad());
		
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		PowerupManager.onPowerupLevelChanged += OnPowerupLevelChanged;
		CurrentGame.onMetricChanged += OnMetricChanged;
		CurrentGame.onEvent += OnCurrentGameEvent;
		UITab.onShowTab += OnShowTab;
		Garage.onCarSelected += OnCarSelected;
		Garage.onDriverSelected += OnDriverSelected;
		Garage.onSetDriverOwned += OnSetDriverOwned;
		MysteryBoxReward.onGiveReward += OnGiveMysteryBoxReward;
		Currency.onBalanceChanged += OnBalanceChanged;
		
		SetupMissions();
	}
	
	void OnDestroy()
	{
		// The source events are static, so the handlers must be removed here or the events would
		// keep calling into a destroyed component.
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		PowerupManager.onPowerupLevelChanged -= OnPowerupLevelChanged;
		CurrentGame.onMetricChanged -= OnMetricChanged;
		CurrentGame.onEvent -= OnCurrentGameEvent;
		UITab.onShowTab -= OnShowTab;
		Garage.onCarSelected -= OnCarSelected;
		Garage.onDriverSelected -= OnDriverSelected;
		Garage.onSetDriverOwned -= OnSetDriverOwned;
		MysteryBoxReward.onGiveReward -= OnGiveMysteryBoxReward;
		Currency.onBalanceChanged -= OnBalanceChanged;
	}


	public int GetSetNumber()
	{
		// Converts the 0-based set index and the wrap count into the number the player sees: index
		// 0 at iteration 0 gives 1, and index 20 at iteration 2 gives 41.
		return missionSet.index + 1 + PersistentData.missions.iteration * 10;
	}


	public bool IsMissionCompleted(int index)
	{
		// Reads the runtime flag, which SetupMissions copies from persistent data and
		// SetMissionCompleted keeps in step.
		return missionSet.missions[index].completed;
	}


	public bool IsMissionSetCompleted()
	{
		var m0 = missionSet.missions[0];
		var m1 = missionSet.missions[1];
		var m2 = missionSet.missions[2];
		
		// True only when all three slots are complete; a set with any open mission returns false.
		return (m0.completed && m1.completed && m2.completed);
	}


	public bool DoesMissionSetHaveIncompleteMission(MissionType type)
	{
		// Returns true as soon as one slot of the given type is still open; several slots of that
		// type are all checked until one open slot is found.
		for (int i = A; i < 3; ++i)
		{
			var mission = missionSet.missions[i];
			if (mission.type == type)
			{
				if (!mission.completed)
				{
					return true;
				}
			}
		}
		return false;
	}


	public void GoToNextMissionSet()
	{
		// A completed set below number 30 raises the multiplier by one; from set 30 onward a crate
		// is shown instead.
		if (GetSetNumber() < NumMissionSets)
		{
			// Increment the multipler as each set completes
			Multiplier.instance.Increment(1);
		}
		else
		{
			// And when we've finished the first 30, get a crate!
			MysteryBoxReward.instance.Show(0, 1, null);
		}
		
		// Counted here, once per set: a finished set is checked again at each start until it is left.
		++PersistentData.missions.numSetsCompleted;
		
		// The persisted index wraps from 29 back to 20 and the iteration grows by one, so set 30
		// at iteration 0 is followed by index 20 at iteration 1, which GetSetNumber shows as 31.
		int newSet = PersistentData.missions.currentSet + 1;
		if (newSet == NumMissionSets)
		{
			newSet = 20;
			++PersistentData.missions.iteration;
		}
		
		// numPending is cleared so completions from the old set do not force the mission summary
		// screen after the next run.
		PersistentData.missions.numPending = 0;
		// ResetMissions runs before SetupMissions because SetupMissions copies the completed flags
		// from the persisted m0, m1 and m2 entries.
		PersistentData.missions.ResetMissions();
		
		// The new index must be stored before SetupMissions so that Choose and the persisted state
		// refer to the new set.
		PersistentData.missions.currentSet = newSet;
		SetupMissions();
		
		// Listeners are told only after the new set is fully configured, so they can read its
		// missions straight away.
		if (onGoToNextMissionSet != null)
		{
			onGoToNextMissionSet(newSet);
		}
		
		// Now we have a fresh set of missions, but it might be that the player already meets the criteria for some
		// Check those missions, given the player's current stats
		for (int i = A; i < 3; ++i)
		{
			var mission = missionSet.missions[i];
			
			// Purchase and ownership missions are completed only by change events, which will not
			// fire again for something already owned; checking current ownership here lets them
			// finish at once.
			if (mission.type == MissionType.BuyMegaNut)
			{
				if (PowerupManager.instance.GetLevel(PowerupType.MegaNut) > 0)
				{
					SetMissionCompleted(i, false);
				}
			}
			else if (mission.type == MissionType.BuyNutsVacuum)
			{
				if (PowerupManager.instance.GetLevel(PowerupType.Hoover) > 0)
				{
					SetMissionCompleted(i, false);
				}
			}
			else if (mission.type == MissionType.BuyRocketRobin)
			{
				if (PowerupManager.instance.GetLevel(PowerupType.RocketRobin) > 0)
				{
					SetMissionCompleted(i, false);
				}
			}
			else if (mission.type == MissionType.UpgradeAnyPowerupToLevel3)
			{
				// GetTypesAtLevelOrAbove is used as a count: any powerup type at level 3 or higher
				// completes the mission.
				if (PowerupManager.instance.GetTypesAtLevelOrAbove(3, null) > 0)
				{
					SetMissionCompleted(i, false);
				}
			}
			else if (mission.type == MissionType.UpgradeAnyPowerup)
			{
				if (PowerupManager.instance.GetTypesAtLevelOrAbove(1, null) > 0)
				{
					SetMissionCompleted(i, false);
				}
			}
			else if (mission.type == MissionType.UseFighterPilotHelmet)
			{
				// Owning that driver is enough to complete the helmet mission; it need not be
				// selected.
				if (Garage.instance.IsDriverOwned(PlayerCarDriverId.BoB))
				{
					SetMissionCompleted(i, false);
				}
			}
		}
		
		// Each SetMissionCompleted above may itself advance the set again through
		// CheckForMissionSetCompleted when the game is idle, so this save comes after all
		// pre-checks.
		PersistentData.instance.Save (true);
	}


	public string GetFormattedDescription(int index)
	{
		var mission = missionSet.missions[index];
		
		// Only desc1 is used for display; SetupMissions always sets desc2 equal to it.
		string key = mission.desc1;
		
		// The key is resolved through the localisation table, so the returned text is the
		// translated description.
		return Text.instance.GetString(key);
	}


	public float GetPercentageComplete(int index)
	{
		// All three values start at zero so that any mission with no measurable progress reports 0
		// percent.
		float result = 0;
		float denominator = 0;
		float numerator = 0;
		
		var mission = missionSet.missions[index];
		var missionState = PersistentData.missions.GetMission(index);
		
		// Multi-run streak missions report how many runs of the streak are already done: with 3
		// runs required and currentGame at 2, the result is (2 - 1) / 3, about 33 percent.
		if (mission.gameCountRule == MissionGameCountRule.Single && mission.numSingleGamesRequired > 1) 
		{
			denominator = mission.numSingleGamesRequired;
			numerator = missionState.currentGame - 1;
		}
		else if (mission.targetRule == MissionTargetRule.Threshold) {
			switch (mission.gameCountRule) {
			case MissionGameCountRule.Single:
			
				break;
			
			// Cumulative missions divide the stored count by the target: 150 collected toward 400
			// gives 37.5 percent.
			case MissionGameCountRule.Any:
				numerator = missionState.int0;
				denominator = mission.thresholdValue;
				break;
			}
		}
		// Guards against division by zero when no rule supplied a denominator.
		if (denominator > 0) 
		{
			result = numerator / denominator;
		}
		
		// Clamp01 keeps the ratio in 0 to 1 before scaling, so the result is always between 0 and
		// 100.
		return Mathf.Clamp01(result) * 100;
	}


	public int GetPercentageCompleteAsInt(int index)
	{
		float percent = GetPercentageComplete(index);
		// Flooring means 99.9 percent shows as 99, so 100 appears only when the ratio reaches 1.
		return Mathf.FloorToInt(percent);
	}


	public void SetMissionCompleted(int index, bool skipped = false)
	{
		// Both the persisted state and the runtime mission are flagged, so the completion survives
		// a restart and later handlers skip this slot at once.
		var missionState = PersistentData.missions.GetMission(index);
		missionState.completed = true;
		missionSet.missions[index].completed = true;
		
		// Counts completions since the last run end; the run-end handler uses a nonzero count to
		// route to the mission summary screen.
		++PersistentData.missions.numPending;
		
		if (onMissionCompleted != null)
		{
			onMissionCompleted(index, skipped);
		}
		
		// The notification carries the localised mission description.
		var formattedText = GetFormattedDescription(index);
		string description = string.Format("{0}", formattedText);
		
		Notification.instance.AddPendingNotification(NotificationType.MissionComplete, description, null);
		
		// This can advance the set, and with it call SetupMissions, so nothing after this line
		// should rely on missionSet still holding the same missions.
		CheckForMissionSetCompleted();
		
		// Saved after the set check so any advance made there is part of the same save.
		PersistentData.instance.Save(false);
	}


	/// <summary>
	/// Returns true if the mission set has been completed
	/// </summary>
	private bool CheckForMissionSetCompleted()
	{
		// Mission set complete?
		if (IsMissionSetCompleted())
		{
			// Tell any listeners
			if (onMissionSetCompleted != null)
			{
				// Reports the persisted 0-based index, not the displayed set number.
				onMissionSetCompleted(PersistentData.missions.currentSet);
			}
			
			// Show notification
			string imageKey;
			// Matches the reward given in GoToNextMissionSet: sets numbered 30 or higher show the
			// crate image, earlier ones the multiplier image.
			if (GetSetNumber() >= NumMissionSets)
			{
				imageKey = "fridge";
			}
			else
			{
				imageKey = "multiplier";
			}
			
			// The set-complete notification has no text; only the image key tells the UI which
			// reward to show.
			Notification.instance.AddPendingNotification(NotificationType.MissionSetComplete, string.Empty, imageKey);
			
			// If we're idle and not showing the mission summary ...
			if (GameStateManager.state == GameState.Idle && UI.instance.currentScreen != UI.instance.missionSummaryScreen)
			{
				// ... trigger the next mission set and save
				GoToNextMissionSet();
			}
			
			// Returns true even when the set was not advanced here, so callers know the set is
			// complete either way.
			return true;
		}
		
		return false;
	}


	/// <summary>
	/// This triggers a "mission hint" notification two seconds after a run starts.
	/// </summary>
	IEnumerator TriggerHintNotificationCR()
	{
		// Waits two seconds after the run starts before posting the hint.
		yield return new WaitForSeconds(2);
		
		// Slots are scanned in order A, B, C, so the hint always concerns the first incomplete
		// mission.
		for (int i = A; i <= C; ++i)
		{
			var mission = missionSet.missions[i];
			if (!mission.completed)
			{
				var desc = GetFormattedDescription(i);
				// The mission object itself is passed as the notification's context, beside its
				// description.
				Notification.instance.AddPendingNotification(NotificationType.MissionHint, desc, mission);
				
				// At most one hint is posted per run.
				break;	// found an uncompleted mission
			}
		}
	}


	/// <summary>
	/// Drives the run cycle: arming missions at start, settling end-of-run missions and handling a
	/// completed set found at startup.
	/// </summary>
	void OnGameStateTransition(GameStateTransition transition)
	{
		switch (transition) 
		{
			// A set completed in a previous session is picked up here, and is advanced if the game
			// is idle and the summary screen is not showing.
			case GameStateTransition.Startup_To_Idle:
				// Even if the player closed the app in the middle of a mission set completion screen, the mission set handles it
				if (CheckForMissionSetCompleted())
				{
					PersistentData.instance.Save(true);
				}
				break;
			case GameStateTransition.Idle_To_Playing:
				// Monitor counters start from zero each run; they are not persisted.
				_secondsWithoutJumping = 0;
				_secondsWithoutLaneChange = 0;
				_secondsWithoutNuts = 0;
				
				// Iterate unfinished missions and update some progress flags
				for (int i = 0; i < 3; ++i)
				{
					// Only open missions are armed, so completed slots are never rechecked during
					// the run.
					var mission = missionSet.missions[i];
					if (mission.completed)
						continue;
					
					// Persisted state is looked up by the mission's own index, which SetupMissions
					// gives through Reset.
					var missionState = PersistentData.missions.GetMission(mission.index);
					
					// This flag gates OnMetricChanged, OnCurrentGameEvent and the run-end check;
					// UpdateSingleRunMission clears it once the target is hit in a run.
					missionState.doCheckOnThisGame = true;
					
					bool completed = false;
					
					if (mission.targetRule == MissionTargetRule.Threshold) 
					{
						if (mission.type == MissionType.PlayGames)
						{
							// Play-count missions advance by one at the start of each run, so with
							// a target of 3 the third run start completes the mission.
							completed = UpdateInfiniteRunMission(mission, 1);
						}
						else if (mission.type == MissionType.PlayGamesInDay)
						{
							// Reset the daily count when the day changes
							int newDayOfYear = MyDateTime.Now.DayOfYear;
							// The stored day of year is shared by the whole mission state, and the
							// count for this mission restarts at zero when it changes.
							if (newDayOfYear != PersistentData.missions.dayOfYear)
							{
								PersistentData.missions.dayOfYear = newDayOfYear;
								// Clearing int0 restarts the daily count, so only runs started on
								// the current day count toward the target.
								missionState.int0 = 0;
							}
							
							// Counted the same way as PlayGames once the day is settled.
							completed = UpdateInfiniteRunMission(mission, 1);
						}
					}
					
					if (completed)
					{
						SetMissionCompleted(i);
					}
				}
				
				// Trigger a "full mission description" if we aren't in a tutorial
				if (!Tutorial.instance.isActive)
				{
					StartCoroutine(TriggerHintNotificationCR());
				}
				break;
			
			// Both endings of a run share the same settlement.
			case GameStateTransition.SaveMe_To_Ended:
			case GameStateTransition.Playing_To_Ended:				
				// Check for end-of-run missions
				for (int i = 0; i < 3; ++i)
				{
					var mission = missionSet.missions[i];
					if (mission.completed)
						continue;
					
					var missionState = PersistentData.missions.GetMission(mission.index);
					// Missions that hit their single-run target during the run have this flag
					// cleared, so they are skipped here and keep their streak count.
					if (!missionState.doCheckOnThisGame)
						continue;
					
					// A consecutive-streak mission that missed its target this run falls back to
					// the first run of the streak.
					if (mission.singleGameRepeatRule == MissionSingleGameRepeatRule.Consecutive)
					{
						// Reset streak
						missionState.currentGame = 1;
					}
					
					bool completed = false;
					// Range and Exact missions can only be judged on the final value, so they are
					// checked here rather than during the run.
					if (mission.targetRule == MissionTargetRule.Range || mission.targetRule == MissionTargetRule.Exact)
					{
						// Only points and nuts have a final value here; any other Range or Exact
						// type leaves value null and is not evaluated.
						int? value = null;
						if (mission.type == MissionType.ScorePoints)
						{
							value = CurrentGame.instance.points;
						}
						else if (mission.type == MissionType.CollectNuts)
						{
							value = CurrentGame.instance.nuts;
						}
						
						// A final value of 0 is still evaluated, since only null skips the check.
						if (value != null)
						{
							completed = UpdateSingleRunMission(mission, (int)value);
						}
					}
					else if (mission.targetRule == MissionTargetRule.Threshold)
					{
					}
					
					if (completed)
					{
						SetMissionCompleted(i);
					}
				}
				
				// Any completion since the last run end sends the player to the mission summary;
				// otherwise straight to the score screen.
				if (PersistentData.missions.numPending > 0)
				{
					UI.instance.Forward(UI.instance.missionSummaryScreen);
				}
				else
				{
					UI.instance.Forward(UI.instance.scoreScreen);
				}
				// The pending count is cleared after routing, so the next run end starts counting
				// from zero.
				PersistentData.missions.numPending = 0;
				PersistentData.instance.Save(false);
				
				break;
		}
	}


	/// <summary>
	/// Polling situation - when you change a particular powerup's level
	/// </summary>
	void OnPowerupLevelChanged(PowerupType type, int level)
	{
		// Every powerup level change counts for the any-upgrade mission, whatever the type or
		// level.
		CheckMissions(MissionType.UpgradeAnyPowerup, () => true);
		CheckMissions(MissionType.BuyMegaNut, () => type == PowerupType.MegaNut);
		CheckMissions(MissionType.BuyNutsVacuum, () => type == PowerupType.Hoover);
		CheckMissions(MissionType.BuyRocketRobin, () => type == PowerupType.RocketRobin);
		// The captured level is the new level of the changed powerup, so reaching level 3 on any
		// type completes this mission.
		CheckMissions(MissionType.UpgradeAnyPowerupToLevel3, () => level >= 3);
	}


	/// <summary>
	///  Responds to changes of CurrentGame metrics while playing. This is used as the source for "single-run" missions.
	/// </summary>
	void OnMetricChanged(CurrentGameMetric metric, int fromValue, int toValue, System.Object context)
	{
		// Only armed, open, threshold missions are updated; Range and Exact missions wait for the
		// run end.
		for (int i = 0; i < 3; ++i)
		{
			var mission = missionSet.missions[i];
			if (mission.completed) 
				continue;
			
			var missionState = PersistentData.missions.GetMission(mission.index);
			
			if (!missionState.doCheckOnThisGame)
				continue;
			
			// Range and Exact targets are skipped here because they are judged only on the run's
			// final value.
			if (mission.targetRule != MissionTargetRule.Threshold) 
				continue;
			
			// update marks a plain counter whose metric matches; monitor types below set completed
			// themselves and leave update false.
			bool update = false;
			bool completed = false;
			
			// Straight counters
			if (mission.type == MissionType.ScorePoints && metric == CurrentGameMetric.Points)
				update = true;
			else if (mission.type == MissionType.CollectNuts && metric == CurrentGameMetric.Nuts)
				update = true;
			else if (mission.type == MissionType.CollectSpanners && metric == CurrentGameMetric.SpannerCount)
				update = true;
			else if (mission.type == MissionType.Jump && metric == CurrentGameMetric.JumpCount)
				update = true;
			else if (mission.type == MissionType.Duck && metric == CurrentGameMetric.DuckCount)
				update = true;
			else if (mission.type == MissionType.Shuttle && metric == CurrentGameMetric.ShuttleCount)
				update = true;
			else if (mission.type == MissionType.Sucker && metric == CurrentGameMetric.SuckerCount)
				update = true;
			else if (mission.type == MissionType.X2 && metric == CurrentGameMetric.X2Count)
				update = true;
			else if (mission.type == MissionType.UsePowerup && metric == CurrentGameMetric.PowerupCount)
				update = true;
			else if (mission.type == MissionType.UseDifferentPowerups && metric == CurrentGameMetric.UniquePowerupCount)
				update = true;
			else if (mission.type == MissionType.SaveMe && metric == CurrentGameMetric.SaveMeCount)
				update = true;
			else if (mission.type == MissionType.Shield && metric == CurrentGameMetric.ShieldCount)
				update = true;
			else if (mission.type == MissionType.ChangeLane && metric == CurrentGameMetric.LaneChangeCount)
				update = true;
			else if (mission.type == MissionType.Seconds && metric == CurrentGameMetric.Seconds)
				update = true;
			else if (mission.type == MissionType.DriveUpRamp && metric == CurrentGameMetric.DriveOnRampCount)
				update = true;
			else if (mission.type == MissionType.CrashAtCrossroads && metric == CurrentGameMetric.CrossroadCrashCount)
				update = true;
			else if (mission.type == MissionType.DuelStig && metric == CurrentGameMetric.StigDuelCount)
				update = true;
			else if (mission.type == MissionType.HopOnCaravan && metric == CurrentGameMetric.DriveOnCaravanCount)
				update = true;
			else if (mission.type == MissionType.CrashIntoCaravan && metric == CurrentGameMetric.CaravanCrashCount)
				update = true;
			else if (mission.type == MissionType.BounceOffParkedVehicles && metric == CurrentGameMetric.BounceOffParkedVehicleCount)
				update = true;
			else if (mission.type == MissionType.LandOnParkedCars && metric == CurrentGameMetric.DriveOnParkedCarCount)
				update = true;
			else if (mission.type == MissionType.LandOnMovingCars && metric == CurrentGameMetric.DriveOnMovingCarCount)
				update = true;
			else if (mission.type == MissionType.LandOnMovingTrain && metric == CurrentGameMetric.DriveOnTrainCount)
				update = true;
			else if (mission.type == MissionType.CrashIntoStig && metric == CurrentGameMetric.StigCrashCount)
				update = true;
			else if (mission.type == MissionType.Crossroads && metric == CurrentGameMetric.CrossroadCount)
				update = true;
			else if (mission.type == MissionType.DuckUnderBarrier && metric == CurrentGameMetric.DuckUnderCount)
				update = true;
			
			// Monitors
			else if (mission.type == MissionType.SecondsWithoutJumping)
			{
				// A jump restarts the streak; each Seconds tick extends it by one.
				if (metric == CurrentGameMetric.JumpCount)
				{
					_secondsWithoutJumping = 0;
				}
				else if (metric == CurrentGameMetric.Seconds)
				{
					// Arguments are evaluated left to right, so the old count goes in as fromVal
					// and the incremented one as toVal: at 19, the call gets (19, 20), and a
					// single-run target of 20 is then hit.
					completed = CheckMetricsMissionDuringRun(mission, _secondsWithoutJumping, ++_secondsWithoutJumping);
				}
			}
			else if (mission.type == MissionType.SecondsWithoutLaneChange)
			{
				if (metric == CurrentGameMetric.LaneChangeCount)
				{
					_secondsWithoutLaneChange = 0;
				}
				else if (metric == CurrentGameMetric.Seconds)
				{
					// Same pattern as the jump monitor, with lane changes restarting the count.
					completed = CheckMetricsMissionDuringRun(mission, _secondsWithoutLaneChange, ++_secondsWithoutLaneChange);
				}
			}
			else if (mission.type == MissionType.SecondsWithoutNuts)
			{
				if (metric == CurrentGameMetric.Nuts)
				{
					_secondsWithoutNuts = 0;
				}
				else if (metric == CurrentGameMetric.Seconds)
				{
					// Same pattern again, with any nuts change restarting the count.
					completed = CheckMetricsMissionDuringRun(mission, _secondsWithoutNuts, ++_secondsWithoutNuts);
				}
			}
			
			
			// Monitors have already made their own check, so the counter path runs only for plain
			// counters.
			if (!completed && update)
			{
				// Single-run missions compare toVal, the run's running total; cumulative missions
				// add only the change, so points moving from 1200 to 1350 add 150 toward the
				// stored total.
				completed = CheckMetricsMissionDuringRun(mission, fromValue, toValue);
			}
			
			// Completion can happen mid-run, which adds a pending completion for the summary
			// screen at run end.
			if (completed)
			{
				SetMissionCompleted(i);
			}
		}
	}


	/// <summary>
	///  Responds to one-shot events that happen at any time during a run.
	/// </summary>
	void OnCurrentGameEvent(CurrentGameEvent e, System.Object context)
	{
		// Same gating as OnMetricChanged: open, armed threshold missions only.
		for (int i = 0; i < 3; ++i)
		{
			var mission = missionSet.missions[i];
			if (mission.completed) 
				continue;
			
			var missionState = PersistentData.missions.GetMission(mission.index);
			
			if (!missionState.doCheckOnThisGame)
				continue;
			
			if (mission.targetRule != MissionTargetRule.Threshold) 
				continue;
			
			bool update = false;
			bool completed = false;
			
			// Each event is checked in turn; a slot matches at most one of them because its type
			// is fixed.
			if (mission.type == MissionType.Plus5 && e == CurrentGameEvent.Plus5)
				update = true;
			if (mission.type == MissionType.BeatHighscore && e == CurrentGameEvent.Highscore)
				update = true;
			if (mission.type == MissionType.CompleteDailyChallenge && e == CurrentGameEvent.DailyChallenge)
				update = true;
			
			if (!completed && update)
			{
				// A one-shot event counts as a change from 0 to 1: it hits a single-run target of
				// 1 directly and adds one to a cumulative total.
				completed = CheckMetricsMissionDuringRun(mission, 0, 1);
			}
			
			if (completed)
			{
				SetMissionCompleted(i);
			}
		}
	}

	
	/// <summary>
	/// Responds to tab change show broadcasts.
	/// </summary>
	void OnShowTab(UITab tab)
	{
		// Only showing the stats tab completes the view-stats mission; other tabs are ignored.
		CheckMissions(MissionType.ViewStats, () => tab.id == UI.Id.Stats);
	}


	void OnSetCarOwned(PlayerCarId id)
	{
	}


	void OnSetDriverOwned(PlayerCarDriverId id)
	{
		// Only acquiring that specific driver completes the helmet mission.
		CheckMissions(MissionType.UseFighterPilotHelmet, () => id == PlayerCarDriverId.BoB);
	}


	void OnCarSelected(PlayerCarId id)
	{
		// Any car selection counts, whatever the car.
		CheckMissions(MissionType.ChangeCar, () => true);
	}
	

	void OnDriverSelected(PlayerCarDriverId id)
	{
		// Any driver selection counts toward changing the helmet.
		CheckMissions(MissionType.ChangeHelmet, () => true);
	}


	/// <summary>
	/// Not gated by doCheckOnThisGame, so crates opened outside a run count too.
	/// </summary>
	void OnGiveMysteryBoxReward(ConfigData_MysteryBox_Prize prize)
	{
		for (int i = 0; i < 3; ++i)
		{
			var mission = missionSet.missions[i];
			if (mission.completed) 
				continue;
			
			bool completed = false;
			if (mission.type == MissionType.OpenSubZeroFridge)
            {
                // Each reward counts as one opening, whatever the prize.
                completed = UpdateInfiniteRunMission(mission, 1);
            }
            
			if (completed)
			{
				SetMissionCompleted(i);
			}
		}	
	}


	void OnBalanceChanged(CurrencyType type, int from, int to)
	{
		// Only decreases count as spending; earnings and unchanged balances are ignored.
		if (from > to)
		{
			// The amount spent is the drop in balance: going from 3000 to 2200 adds 800.
			int value = from - to;
	        
			// Spending Nuts
			if (type == CurrencyType.Nuts)
			{	
				for (int i = 0; i < 3; ++i)
				{
					var mission = missionSet.missions[i];
					if (mission.completed) 
						continue;
					
					bool completed = false;
					
					// Anywhere
					if (mission.type == MissionType.SpendNutsAnywhere)
					{
						// Spending anywhere counts, in or out of a run.
						completed = UpdateInfiniteRunMission(mission, value);
					}
					// Pitstop
					else if (mission.type == MissionType.SpendNutsInPitstop && UI.instance.currentScreen == UI.instance.pitstopScreen)
					{
						// Counts only while the pitstop screen is current; the same spend outside
						// it is ignored for this mission.
						completed = UpdateInfiniteRunMission(mission, value);
					}
					
					if (completed)
					{
						SetMissionCompleted(i);
					}
				}
			}
		}
	}


	/// <summary>
	/// Delegate version of CheckMissions
	/// </summary>
	/// <param name="missionType">Mission type.</param>
	/// <param name="predicate">A delegate to test whether to complete the mission - if it returns true, the mission is marked completed.</param>
	private void CheckMissions(MissionType missionType, System.Func<bool> predicate)
	{
		// Check the three current, incomplete, missions
		for (int i = 0; i < 3; ++i)
		{
			// Shared helper for the event-triggered missions that complete in one step, such as
			// purchases, selections and tab views.
			var mission = missionSet.missions[i];
			if (mission.completed) 
				continue;
			// The predicate is evaluated only for open slots of the matching type, thanks to the
			// short-circuit &&.
			if (mission.type == missionType && predicate())
			{
				SetMissionCompleted(i);
			}
		}
	}


	/// <summary>
    /// Helper function used for the MissionMetric callbacks
    /// </summary>
	private bool CheckMetricsMissionDuringRun(MissionSet.Mission mission, int fromVal, int toVal)
    {
        bool result = false;
		// Single-run missions are judged on the absolute value reached in this run; cumulative
		// ones on the change since the last call.
		if (mission.gameCountRule == MissionGameCountRule.Single)
		{
			result = UpdateSingleRunMission(mission, toVal);
		}
		else
		{
	        // The delta is what the metric grew by since the last callback.
	        int delta = toVal - fromVal;
	        result = UpdateInfiniteRunMission(mission, delta);
	    }
		
		return result;
    }
    
    
    /// <summary>
    /// Counts at most one success per run toward a streak: hitting the target either finishes the
    /// mission or advances the run counter, then disarms the mission for the rest of the run.
    /// </summary>
    private bool UpdateSingleRunMission(MissionSet.Mission mission, int val)
    {
		bool result = false;
		// Nothing changes on a miss; the run-end handler resets streaks for missions that never
		// hit.
		if (mission.IsTargetHit(val))
		{
	        var missionState = PersistentData.missions.GetMission(mission.index);
	        // With 3 runs required, runs one and two raise currentGame from 1 to 3, and a hit on
	        // the third run, with currentGame at 3, completes the mission.
	        if (mission.numSingleGamesRequired == missionState.currentGame)
	        {
		        result = true;  
	        }
	        else
	        {
		        ++missionState.currentGame;
	        }
	        
	        // Disarming stops repeated hits in one run from advancing the streak more than once.
	        missionState.doCheckOnThisGame = false;
		}
		return result; 
    }
    
    
    /// <summary>
    /// Adds increment to the persisted running total and reports whether the target is now met.
    /// </summary>
    private bool UpdateInfiniteRunMission(MissionSet.Mission mission, int increment)
    {
		bool completed = false;
		var missionState = PersistentData.missions.GetMission(mission.index);

		// Keep a track of triggered thresholds, otherwise increment the count
		int threshold = mission.thresholdValue;
		// int0 is the persisted running count; on a new set it comes from the persisted state
		// reset in GoToNextMissionSet.
		int total = missionState.int0;
		
		// The test uses the total after this increment, so 380 plus 30 passes 410 to IsTargetHit.
		if (mission.IsTargetHit(total + increment))
		{
			missionState.int0 = threshold;	// Setting the value ensures that replays will not double-count missions
			completed = true;
		}
		else
		{
			// On a miss the full increment is kept, so progress builds up across runs and
			// sessions.
			missionState.int0 += increment;
		}
		return completed;
    }
    
    
    /// <summary>
    /// Returns the number's default ToString text with no grouping or padding.
    /// </summary>
    private string FormatNumber(int number)
	{
	    return number.ToString();
	}
	
	
	/// <summary>
	/// Picks the value for the current wrap count: iteration 0 takes the first value, 1 the second,
	/// and later iterations stay on the last, so Choose(200, 300, 500) gives 500 at iteration 5.
	/// </summary>
	private T Choose<T>(params T[] values)
	{
		int i = PersistentData.missions.iteration;
		// The clamp keeps the index inside the array however many times the sets have wrapped.
		if (i >= values.Length)
		{
			i = values.Length - 1;
		}
		return values[i];
	}
	
	
	/// <summary>
	/// Rebuilds the three runtime missions for the current set index and the current iteration.
	/// </summary>
	private void SetupMissions()
	{
		var m0 = missionSet.missions[A];
		var m1 = missionSet.missions[B];
		var m2 = missionSet.missions[C];

		// Each slot is reset with its own slot index before it is configured.
		m0.Reset(A);
		m1.Reset(B);
		m2.Reset(C);

		// Extract completion state here once
		// Because while updating the mission set, we might trigger completions
		m0.completed = PersistentData.missions.m0.completed;	// A
		m1.completed = PersistentData.missions.m1.completed;	// B
		m2.completed = PersistentData.missions.m2.completed;	// C
		
		// All three slots share the skip cost of the set, read from config by the set index.
		m0.skipCost = Config.missions.missionSetList[missionSet.index].missionSkipCost;
		m1.skipCost = m0.skipCost;
		m2.skipCost = m0.skipCost;

		MissionSet.Mission m = null;
		
		// Cases are the displayed set numbers within one pass; missions with no targetRule are
		// completed only by events through CheckMissions or the ownership check in
		// GoToNextMissionSet.
		switch (missionSet.index + 1) 
		{
        
		// Mixes three counting styles: play count at run start, single-run points and cumulative
		// nuts.
		case 1:
		{
			// Play 3 runs any distance
			m = m0;
			m.type = MissionType.PlayGames;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission1a_desc";
			m.desc2 = m.desc1;
			
			// Score at least 500 points in 1 run
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 500;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission1b_desc";
			m.desc2 = m.desc1;
			
			
			// Collect 400 nuts in total
			m = m2;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 400;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission1c_desc";
			m.desc2 = m.desc1;
			break;
		}
		
		case 2:
		{
			// Jump 50 times in total
			m = m0;
			m.type = MissionType.Jump;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 50;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission2a_desc";
			m.desc2 = m.desc1;
			
			// Collect 100 nuts in 1 run
			m = m1;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 100;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission2b_desc";
			m.desc2 = m.desc1;
			
			// Score at least 5000 points in total
			m = m2;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 5000;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission2c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		// Slot A has only a type: it is completed by a Hoover level change or by owning the
		// powerup when the set starts.
		case 3:
		{
			// Buy the Nuts Vacuum powerup
			m = m0;
			m.type = MissionType.BuyNutsVacuum;
			m.desc1 = "mission3a_desc";
			m.desc2 = m.desc1;
			
			// Duck under 15 barriers
			m = m1;
			m.type = MissionType.DuckUnderBarrier;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 15;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission3b_desc";
			m.desc2 = m.desc1;
			
			// Survive 2 crossroads in total
			m = m2;
			m.type = MissionType.Crossroads;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission3c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		case 4:
		{
			// Buy the Rocket Robin powerup
			m = m0;
			m.type = MissionType.BuyRocketRobin;
			m.desc1 = "mission4a_desc";
			m.desc2 = m.desc1;
			
			// Duel an away car once
			m = m1;
			m.type = MissionType.DuelStig;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission4b_desc";
			m.desc2 = m.desc1;
			
			// Survive once with a saveme
			m = m2;
			m.type = MissionType.SaveMe;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission4c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		// Seconds counted in one run, so the run's elapsed seconds must reach 120.
		case 5:
		{
			// Free Load survivor - survive untill the end of free load
			m = m0;
			m.type = MissionType.Seconds;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 120;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission5a_desc";
			m.desc2 = m.desc1;
			
			
			// Buy the Mega Nut Vacuum powerup
			m = m1;
			m.type = MissionType.BuyMegaNut;
			m.desc1 = "mission5b_desc";
			m.desc2 = m.desc1;
			
			// Hop on the caravan
			m = m2;
			m.type = MissionType.HopOnCaravan;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission5c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 6:
		{
			// Land on 5 parked cars in total
			m = m0;
			m.type = MissionType.LandOnParkedCars;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 5;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission6a_desc";
			m.desc2 = m.desc1;
			
			// Score 5000 points in one run
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 5000;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission6b_desc";
			m.desc2 = m.desc1;
			
			// X2 multiplier 3 times total
			m = m2;
			m.type = MissionType.X2;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission6c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		case 7:
		{
			// Bounce off 10 parked cars in total
			m = m0;
			m.type = MissionType.BounceOffParkedVehicles;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 10;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission7a_desc";
			m.desc2 = m.desc1;
			
			// Score 20,000 points in total
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 20000;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission7b_desc";
			m.desc2 = m.desc1;
			
			// Upgrade any powerup to level 3
			m = m2;
			m.type = MissionType.UpgradeAnyPowerupToLevel3;
			m.desc1 = "mission7c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Slot C is completed by the next driver selection in the garage.
		case 8:
		{
			// Land on 8 parked cars in one run
			m = m0;
			m.type = MissionType.LandOnParkedCars;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 8;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission8a_desc";
			m.desc2 = m.desc1;
			
			// Use the shield powerup for a total of 1 run
			m = m1;
			m.type = MissionType.Shield;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission8b_desc";
			m.desc2 = m.desc1;
			
			// Change your helmet - either pick a new one or buy something fresh from the garage
			m = m2;
			m.type = MissionType.ChangeHelmet;
			m.desc1 = "mission8c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 9:
		{
			// Duck under 10 barriers in one run
			m = m0;
			m.type = MissionType.DuckUnderBarrier;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 10;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission9a_desc";
			m.desc2 = m.desc1;
			
			// Score at least 50,000 points in one run
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 50000;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission9b_desc";
			m.desc2 = m.desc1;
			
			// Change your car - either pick a new one or buy something fresh from the garage
			m = m2;
			m.type = MissionType.ChangeCar;
			m.desc1 = "mission9c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Each mystery box reward while this set is active counts as one opening.
		case 10:
		{
			// Open a Mystery Box
			m = m0;
			m.type = MissionType.OpenSubZeroFridge;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission10a_desc";
			m.desc2 = m.desc1;
			
			// Change lane 500 times in total
			m = m1;
			m.type = MissionType.ChangeLane;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 500;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission10b_desc";
			m.desc2 = m.desc1;
			
			// Activate the super sucker two times in one run
			m = m2;
			m.type = MissionType.Sucker;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission10c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 11:
		{
			// Land on 3 moving cars in total
			m = m0;
			m.type = MissionType.LandOnMovingCars;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission11a_desc";
			m.desc2 = m.desc1;
			
			// Spend 2500 nuts at the pitstop
			m = m1;
			// Counted in OnBalanceChanged only while the pitstop screen is showing.
			m.type = MissionType.SpendNutsInPitstop;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2500;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission11b_desc";
			m.desc2 = m.desc1;
			
			// Survive untill at least 600 seconds (10 minutes)
			m = m2;
			m.type = MissionType.Seconds;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 600;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission11c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		// Slot A needs a save in each of two runs in a row; a run without one resets the streak at
		// run end.
		case 12:
		{
			// Survive with a save me in 2 consecutive runs
			m = m0;
			m.type = MissionType.SaveMe;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Single;
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.numSingleGamesRequired = 2;
			m.desc1 = "mission12a_desc";
			m.desc2 = m.desc1;
			
			// Survive 3 crossroads in 1 run
			m = m1;
			m.type = MissionType.Crossroads;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission12b_desc";
			m.desc2 = m.desc1;
			
			// Get Plus 5 one time
			m = m2;
			m.type = MissionType.Plus5;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission12c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		// Slot C is a Range mission, so it is judged only on the nuts total at run end.
		case 13:
		{
			// Use any powerup 5 runs in total in a row
			m = m0;
			m.type = MissionType.UsePowerup;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Single;
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.numSingleGamesRequired = 5;
			m.desc1 = "mission13a_desc";
			m.desc2 = m.desc1;
			
			// Collect 2 Spanners in total
			m = m1;
			m.type = MissionType.CollectSpanners;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission13b_desc";
			m.desc2 = m.desc1;
			
			// Collect between 100 and 120 Nuts in 1 run
			m = m2;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Range;
			m.rangeMinValue = 100;
			m.rangeMaxValue = 120;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission13c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		// Slot B completes when the stats tab is shown.
		case 14:
		{
			// Score between 10,000 and 11,000 points in 1 run
			m = m0;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Range;
			m.rangeMinValue = 10000;
			m.rangeMaxValue = 11000;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission14a_desc";
			m.desc2 = m.desc1;

			// View your stats screen
			m = m1;
			m.type = MissionType.ViewStats;
			m.desc1 = "mission14b_desc";
			m.desc2 = m.desc1;
			
			// Get 750 Nuts in 1 run
			m = m2;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 750;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission14c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 15:
		{
			// Use the shield powerup 3 times in 1 run
			m = m0;
			m.type = MissionType.Shield;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission15a_desc";
			m.desc2 = m.desc1;
			
			// Use 2 different powerups in 1 run
			m = m1;
			m.type = MissionType.UseDifferentPowerups;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission15b_desc";
			m.desc2 = m.desc1;
			
			// Play 20 runs in total
			m = m2;
			m.type = MissionType.PlayGames;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 20;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission15c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Slot C also completes at set start if the required driver is already owned.
		case 16:
		{
			// Complete the Daily Challenge 3 times in total
			m = m0;
			m.type = MissionType.CompleteDailyChallenge;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission16a_desc";
			m.desc2 = m.desc1;
			
			// In total last out there for 900 seconds (15 mins)
			m = m1;
			m.type = MissionType.Seconds;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 900;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission16b_desc";
			m.desc2 = m.desc1;
			
			// Wear your fighter pilot helmet
			m = m2;
			m.type = MissionType.UseFighterPilotHelmet;
			m.desc1 = "mission16c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Slot B counts only runs started on the same day of the year.
		case 17:
		{
			// Duel an away car in 3 consecutive runs
			m = m0;
			m.type = MissionType.DuelStig;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Single;
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.numSingleGamesRequired = 3;
			m.desc1 = "mission17a_desc";
			m.desc2 = m.desc1;
			
			// Play 20 runs in a single day
			m = m1;
			m.type = MissionType.PlayGamesInDay;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 20;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission17b_desc";
			m.desc2 = m.desc1;
			
			// Beat your personal highscore
			m = m2;
			m.type = MissionType.BeatHighscore;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission17c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 18:
		{
			// Spend 4000 nuts in total (pitstop or carpark)
			m = m0;
			m.type = MissionType.SpendNutsAnywhere;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 4000;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission18a_desc";
			m.desc2 = m.desc1;
			
			// Duel away cars twice in 1 run
			m = m1;
			m.type = MissionType.DuelStig;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission18b_desc";
			m.desc2 = m.desc1;
			
			// Survive twice with the saveme in 1 run
			m = m2;
			m.type = MissionType.SaveMe;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 2;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission18c_desc";
			m.desc2 = m.desc1;

			break;
		}
		
		case 19:
		{
			// Duck 75 times in 1 run
			m = m0;
			m.type = MissionType.Duck;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 75;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission19a_desc";
			m.desc2 = m.desc1;
			
			// Jump 75 times in 1 run
			m = m1;
			m.type = MissionType.Jump;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 75;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission19b_desc";
			m.desc2 = m.desc1;
			
			// Bounce off 75 parked cars in total
			m = m2;
			m.type = MissionType.BounceOffParkedVehicles;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 75;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission19c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Slot A uses the jump monitor counter, which restarts at each jump.
		case 20:
		{
			// Survive for at least 20 seconds without jumping
			m = m0;
			m.type = MissionType.SecondsWithoutJumping;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 20;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission20a_desc";
			m.desc2 = m.desc1;
			
			// Score between 30,000 and 31,000 points in 1 run
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Range;
			m.rangeMinValue = 30000;
			m.rangeMaxValue = 31000;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = "mission20b_desc";
			m.desc2 = m.desc1;
			
			// In total last out there for 1200 seconds (20 mins)
			m = m2;
			m.type = MissionType.Seconds;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1200;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = "mission20c_desc";
			m.desc2 = m.desc1;
			
			break;
		}
		
		// From here on the values depend on the iteration through Choose, so the same index gives
		// harder targets and different text keys on later passes.
		case 21:
		{
			// Collect between 200 and 210 Nuts in 1 run
			m = m0;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Range;
			m.rangeMinValue = Choose(200, 300, 500);
			m.rangeMaxValue = Choose(210, 310, 510);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission21a_desc", "mission31a_desc", "mission41a_desc");
			m.desc2 = m.desc1;
			
			// Collect 3 Spanners in total
			m = m1;
			m.type = MissionType.CollectSpanners;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(3, 4, 5);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission21b_desc", "mission31b_desc", "mission41b_desc");
			m.desc2 = m.desc1;
			
			// Survive for at least 20 seconds without collecting any nuts
			m = m2;
			m.type = MissionType.SecondsWithoutNuts;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(20, 25, 30);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission21c_desc", "mission31c_desc", "mission41c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 22:
		{
			// Score between 50,000 and 51,000 points in 1 run
			m = m0;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Range;
			m.rangeMinValue = Choose(50000, 60000, 100000);
			m.rangeMaxValue = Choose(51000, 61000, 101000);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission22a_desc", "mission32a_desc", "mission42a_desc");
			m.desc2 = m.desc1;
			
			// Collect 5000 Nuts in total
			m = m1;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(5000, 7500, 10000);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission22b_desc", "mission32b_desc", "mission42b_desc");
			m.desc2 = m.desc1;
			
			// Use 3 different powerups in 1 run
			m = m2;
			m.type = MissionType.UseDifferentPowerups;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission22c_desc", "mission32c_desc", "mission42c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 23:
		{
			// Beat your personal highscore
			m = m0;
			m.type = MissionType.BeatHighscore;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission23a_desc", "mission33a_desc", "mission43a_desc");
			m.desc2 = m.desc1;
			
			// Score at least 50,000 points in 3 consecutive runs
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(50000, 75000, 100000);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 3;
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.desc1 = Choose("mission23b_desc", "mission33b_desc", "mission43b_desc");
			m.desc2 = m.desc1;
			
			// Hitch a ride on a train x times
			m = m2;
			m.type = MissionType.LandOnMovingTrain;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(1, 5, 10);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission23c_desc", "mission33c_desc", "mission43c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Slot C's target is picked from 20, 25 or 30 by the iteration.
		case 24:
		{
			// Collide with away cars x times
			m = m0;
			m.type = MissionType.CrashIntoStig;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(1, 2, 3);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission24a_desc", "mission34a_desc", "mission44a_desc");
			m.desc2 = m.desc1;
			
			// Land on ramps x times
			m = m1;
			m.type = MissionType.DriveUpRamp;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(20, 30, 50);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission24b_desc", "mission34b_desc", "mission44b_desc");
			m.desc2 = m.desc1;
			
			// Survive with a SaveMe x times
			m = m2;
			m.type = MissionType.SaveMe;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(20, 25, 30);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission24c_desc", "mission34c_desc", "mission44c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 25:
		{
			// Survive for 120 seconds in 3 consecutive runs
			m = m0;
			m.type = MissionType.Seconds;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(120, 180, 240);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 3;
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.desc1 = Choose("mission25a_desc", "mission35a_desc", "mission45a_desc");
			m.desc2 = m.desc1;
			
			// Crash into caravans x times
			m = m1;
			m.type = MissionType.CrashIntoCaravan;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(5, 8, 10);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission25b_desc", "mission35b_desc", "mission45b_desc");
			m.desc2 = m.desc1;
			
			// Crash at crossroads x times
			m = m2;
			m.type = MissionType.CrashAtCrossroads;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(1, 2, 3);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission25c_desc", "mission35c_desc", "mission45c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 26:
		{
			// Complete the Daily Challenge 3 times in total
			m = m0;
			m.type = MissionType.CompleteDailyChallenge;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission26a_desc", "mission36a_desc", "mission46a_desc");
			m.desc2 = m.desc1;
			
			// Score at least x points in 5 consecutive runs
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(75000, 100000, 150000);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 5;
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.desc1 = Choose("mission26b_desc", "mission36b_desc", "mission46b_desc");
			m.desc2 = m.desc1;
			
			// Hover on the super sucker in x consecutive runs
			m = m2;
			m.type = MissionType.Sucker;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 1;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = Choose(2, 3, 5);
			m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
			m.desc1 = Choose("mission26c_desc", "mission36c_desc", "mission46c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 27:
		{
			// Shuttle x times
			m = m0;
			m.type = MissionType.Shuttle;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(25, 30, 40);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission27a_desc", "mission37a_desc", "mission47a_desc");
			m.desc2 = m.desc1;
			
			// Use an X2 multiplier x times
			m = m1;
			m.type = MissionType.X2;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(25, 30, 40);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission27b_desc", "mission37b_desc", "mission47b_desc");
			m.desc2 = m.desc1;
			
			// Hover on the sucker x times
			m = m2;
			m.type = MissionType.Sucker;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(25, 30, 40);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission27c_desc", "mission37c_desc", "mission47c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		case 28:
		{
			// Survive for a total of 3600 seconds (1 hour)
			m = m0;
			m.type = MissionType.Seconds;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3600;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission28a_desc", "mission38a_desc", "mission48a_desc");
			m.desc2 = m.desc1;
			
			// Survive for 15 seconds without changing lanes
			m = m1;
			m.type = MissionType.SecondsWithoutLaneChange;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 15;
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission28b_desc", "mission38b_desc", "mission48b_desc");
			m.desc2 = m.desc1;
			
			// Open a Mystery Box x times
			m = m2;
			m.type = MissionType.OpenSubZeroFridge;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(10, 15, 20);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission28c_desc", "mission38c_desc", "mission48c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Slot A is an Exact mission, judged only on the final nuts count of the run.
		case 29:
		{
			// Collect exactly x Nuts in 1 run
			m = m0;
			m.type = MissionType.CollectNuts;
			m.targetRule = MissionTargetRule.Exact;
			m.exactValue = Choose(100, 200, 500);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission29a_desc", "mission39a_desc", "mission49a_desc");
			m.desc2 = m.desc1;
			
			// Get Plus 5 x times
			m = m1;
			m.type = MissionType.Plus5;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 10;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission29b_desc", "mission39b_desc", "mission49b_desc");
			m.desc2 = m.desc1;
			
			// Jump x times in total
			m = m2;
			m.type = MissionType.Jump;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(500, 1000, 2000);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission29c_desc", "mission39c_desc", "mission49c_desc");
			m.desc2 = m.desc1;
			
			break;
		}
		
		// Last case; after this set the persisted index wraps to 20 for the next iteration.
		case 30:
		{
			// Beat your personal highscore x times
			m = m0;
			m.type = MissionType.BeatHighscore;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = 3;
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission30a_desc", "mission40a_desc", "mission50a_desc");
			m.desc2 = m.desc1;
			
			// Score between x and x points in 1 run
			m = m1;
			m.type = MissionType.ScorePoints;
			m.targetRule = MissionTargetRule.Range;
			m.rangeMinValue = Choose(200000, 300000, 500000);
			m.rangeMaxValue = Choose(201000, 301000, 501000);
			m.gameCountRule = MissionGameCountRule.Single;
			m.numSingleGamesRequired = 1;
			m.desc1 = Choose("mission30b_desc", "mission40b_desc", "mission50b_desc");
			m.desc2 = m.desc1;
			
			// Survive with a SaveMe x times
			m = m2;
			m.type = MissionType.SaveMe;
			m.targetRule = MissionTargetRule.Threshold;
			m.thresholdValue = Choose(20, 25, 30);
			m.gameCountRule = MissionGameCountRule.Any;
			m.desc1 = Choose("mission30c_desc", "mission40c_desc", "mission50c_desc");
			m.desc2 = m.desc1;

			break;
		}
		} // end switch
	}


#region Dev usage

	/// <summary>
	/// Also reachable from the component's context menu in the editor, as well as from the
	/// developer panel.
	/// </summary>
	[ContextMenu("Reset All")]
	private void DevResetAll()
    {
        // Returns to set index 0 of the first pass; ResetMissions then runs before SetupMissions
        // reads the persisted flags.
        PersistentData.missions.currentSet = 0;
        PersistentData.missions.iteration = 0;
		PersistentData.missions.ResetMissions();
        SetupMissions();
	}
	
	/// <summary>
	/// Maps a displayed set number back to an iteration and a set index, the inverse of
	/// GetSetNumber.
	/// </summary>
	private void DevChangeMissionSetNumber(int number)
	{
		if (number > NumMissionSets)
		{
			// Numbers above 30 fall into blocks of ten: 45 gives 1 + 14 / 10 = 2 in integer
			// division, and 31 gives 1.
			PersistentData.missions.iteration = 1 + (number - NumMissionSets - 1) / 10;	// integer math
		}
		else
		{
			PersistentData.missions.iteration = 0;
		}
		
		// Removes ten per iteration and the 1-based offset: 45 at iteration 2 gives index 24, and
		// GetSetNumber maps index 24 back to 45.
		PersistentData.missions.currentSet = number - 10 * PersistentData.missions.iteration - 1;
		// Progress from the previous set is cleared so the jumped-to set starts fresh.
		PersistentData.missions.ResetMissions();
		SetupMissions();
	}
#endregion
}
