/*
 * Checks progression by calling game code directly rather than by playing runs. Boot starts a
 * fresh save; Run and End change the game state; Game and SetMissionSet use reflection to call
 * non-public handlers on CurrentGame and Missions, as in-run events would. Collect raises
 * Pickup.onCollected with an inactive pickup object, so the counters see pickups without any
 * track. The tests then read PersistentData, PlayerPrefs strings and UI text to see that missions,
 * achievements, challenges, collections, stats and the friends' list update, persist and lead to
 * the expected screens.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Text = Toolbox.Text;

/// <summary>
/// Progression: missions and mission sets, skipping, achievements, the daily and weekly
/// challenges, collections, the Stats tab and the score table.
/// </summary>
public class ProgressionTests
{
	/// <summary>
	/// Including NonPublic and Static lets GetMethod find private handlers. Without it GetMethod
	/// returns null, and the Invoke that follows throws.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Builds the scene on a fresh save and runs it to Idle.</summary>
	internal static void Boot()
	{
		// Unlike NavigationTests' Boot, this does not wait for Home; it only gives the scene five
		// frames.
		Launch.Start();
		StandIn.Frames(5);
	}

	/// <summary>Calls one of CurrentGame's own handlers, as the run's event would.</summary>
	internal static void Game(string handler, params object[] args)
	{
		// The handler name and argument count and types must match a method on CurrentGame, or the
		// call throws. For example, Game("OnPropHitZero", crossing) passes one SceneryProp.
		typeof(CurrentGame).GetMethod(handler, Any).Invoke(CurrentGame.instance, args);
	}

	internal static void SetMissionSet(int number)
	{
		// Jumps straight to the given mission set through the development method, without
		// completing the sets in between.
		typeof(Missions).GetMethod("DevChangeMissionSetNumber", Any).Invoke(Missions.instance, new object[] { number });
	}

	internal static void Run()
	{
		// Enters Playing directly, without Home's tap-to-play.
		GameStateManager.instance.ChangeState(GameState.Playing);
	}

	/// <summary>Ends the run and waits on the screen the end of the run leads to.</summary>
	internal static void End()
	{
		GameStateManager.instance.ChangeState(GameState.Ended);
		// Thirty frames let the end-of-run screen arrive before the caller checks it.
		StandIn.Frames(30);
	}

	static void Tap(string path)
	{
		Assert.NotNull(Scene.Path(path));
		Program.Command("tap", path);
	}

	static void Collect(PickupType type, int count)
	{
		var go = new GameObject("pickup");
		// The pickup object stays inactive so it never appears or collides in the scene; only the
		// event is raised.
		go.SetActive(false);
		Pickup p = go.AddComponent<Pickup>();
		p.type = type;
		// Each pass raises onCollected once. For example, Collect(Cog, 19) counts as 19 separate
		// pickups.
		for (int i = 0; i < count; i++)
			Pickup.onCollected(p);
	}

	[Fact]
	public void RunMetricsAndEventsCompleteTheSetsMissions()
	{
		Boot();
		// Set 3, slot C: survive 2 crossroads in total.
		SetMissionSet(3);
		Run();
		// A scenery prop marked as a crossroads is all OnPropHitZero needs in order to count a
		// crossing.
		var crossing = new GameObject("crossing").AddComponent<SceneryProp>();
		crossing.isCrossroads = true;
		Game("OnPropHitZero", crossing);
		// After one crossing, mission index 2, which is the third slot, is still open. The second
		// crossing completes m2, so the count needed here is two.
		Assert.False(Missions.instance.IsMissionCompleted(2));
		Game("OnPropHitZero", crossing);
		Assert.True(PersistentData.missions.m2.completed);
		// The completion is queued as one pending notification.
		Assert.Equal(1, PersistentData.missions.numPending);
		// After 20 frames the banner shows the completed mission's localised description.
		StandIn.Frames(20);
		Assert.Equal(Text.Get("mission3c_desc"), Notification.instance.missionCompleteText.text);
		// The save is written to PlayerPrefs as JSON under this key, so the completion is already
		// stored during the run.
		Assert.Contains("\"m2\":{\"completed\":true", PlayerPrefs.GetString("PersistentData.15"));
		End();
		// A run that completed a mission ends on the mission summary rather than the score screen.
		Assert.Same(UI.instance.missionSummaryScreen, UI.instance.currentScreen);

		// Set 17, slot C: beat your best score.
		Tap("UI/missionSummaryScreen/tabs/missionSummaryTab/nextButton");
		Assert.Equal(GameState.Idle, GameStateManager.state);
		SetMissionSet(17);
		Run();
		// The Highscore event is passed with a null argument, and that alone completes slot C of
		// set 17.
		Game("OnEvent", CurrentGameEvent.Highscore, null);
		Assert.True(PersistentData.missions.m2.completed);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void SummaryNextMovesToTheNextSetThenToTheScoreScreen()
	{
		Boot();
		Run();
		for (int i = 0; i < 3; i++)
			Missions.instance.SetMissionCompleted(i);
		End();
		Assert.Same(UI.instance.missionSummaryScreen, UI.instance.currentScreen);
		Tap("UI/missionSummaryScreen/tabs/missionSummaryTab/nextButton");
		// Next advances to set 2 and raises the saved multiplier to 2.
		Assert.Equal(2, Missions.instance.GetSetNumber());
		Assert.Equal(2, PersistentData.progress.multiplier);
		Assert.Equal(Text.Get("set", 2), Scene.Path("UI/missionSummaryScreen/tabs/missionSummaryTab/missionSetText").GetComponent<SpriteMeshGlyphExt>().text);
		// Once the set change has been shown, a second Next leaves the summary for the score
		// screen.
		Tap("UI/missionSummaryScreen/tabs/missionSummaryTab/nextButton");
		Assert.Same(UI.instance.scoreScreen, UI.instance.currentScreen);

		// After set 30 the prize is the fridge and the sets loop from 21, ten higher.
		SetMissionSet(30);
		Run();
		for (int i = 0; i < 3; i++)
			Missions.instance.SetMissionCompleted(i);
		End();
		Tap("UI/missionSummaryScreen/tabs/missionSummaryTab/nextButton");
		Assert.Equal(31, Missions.instance.GetSetNumber());
		// Finishing set 30 moves to set 31 but leaves the multiplier at the 2 reached earlier in
		// this test, and shows the mystery box reward instead.
		Assert.Equal(2, PersistentData.progress.multiplier);
		Assert.True(MysteryBoxReward.instance.gameObject.activeInHierarchy);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void SkippingAMissionCostsItsNuts()
	{
		Boot();
		// The test adds 300 nuts and 50 remain after the skip. With a fresh wallet at zero, that
		// is a cost of 250.
		Currency.instance.IncreaseBy(CurrencyType.Nuts, 300);
		UI.instance.Forward(UI.instance.challengesScreen);
		StandIn.Frames(30);
		Tap("UI/challengesScreen/tabs/missionsTab/missionBoxes/box1/skipButton");
		Assert.Equal(50, Currency.instance.nuts);
		Assert.True(PersistentData.missions.m1.completed);
		// The skip button hides once its mission is complete.
		Assert.False(Scene.Path("UI/challengesScreen/tabs/missionsTab/missionBoxes/box1/skipButton").activeInHierarchy);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void AchievementsProgressAndComplete()
	{
		Boot();
		Run();
		for (int i = 0; i < 3; i++)
			PlayerCar.onEvent(PlayerCarEvent.Jump);
		// Three Jump events advance the jumping achievement's int0 counter to 3.
		Assert.Equal(3, PersistentData.achievements.GetAchievement((int)AchievementId.rts_ach_jumpingjack).int0);
		int completed = -1;
		// The handler keeps the id of the last achievement reported complete.
		Achievements.onCompleted += i => completed = i;
		for (int i = 0; i < 5; i++)
			HudTab.onPlus5Activated();
		var boostUp = PersistentData.achievements.GetAchievement((int)AchievementId.rts_ach_boostup);
		// Five +5 activations complete the boost-up achievement: its comp becomes 1 and
		// onCompleted reports its id.
		Assert.Equal(1, boostUp.comp);
		Assert.Equal((int)AchievementId.rts_ach_boostup, completed);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void TheDailyChallengeCountsCogsAndGivesItsPrizeAtTheResults()
	{
		Boot();
		// Day 3: 20 cogs for a mystery box.
		PersistentData.dailyChallenge.currentIndex = 2;
		Run();
		Collect(PickupType.Cog, 19);
		Assert.Equal(19, PersistentData.dailyChallenge.cogsCollected);
		// Nineteen cogs leave the challenge open, and the twentieth completes it and counts one
		// completion.
		Assert.False(DailyChallenge.instance.IsComplete());
		Collect(PickupType.Cog, 1);
		Assert.True(DailyChallenge.instance.IsComplete());
		Assert.Equal(1, PersistentData.dailyChallenge.numCompleted);
		End();
		// With no mission completed, the run ends on the score screen, where the challenge prize
		// is shown.
		Assert.Same(UI.instance.scoreScreen, UI.instance.currentScreen);
		Assert.True(MysteryBoxReward.instance.gameObject.activeInHierarchy);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void TheWeeklyChallengeCountsHelmets()
	{
		Boot();
		Run();
		Collect(PickupType.StigHelmet, 4);
		Assert.Equal(4, PersistentData.weeklyChallenge.helmetsCollected);
		// The run's weeklyChallenge flag is still false after four helmets.
		Assert.False(CurrentGame.instance.weeklyChallenge);
		Collect(PickupType.StigHelmet, 1);
		Assert.True(WeeklyChallenge.instance.IsComplete());
		Assert.Equal(1, PersistentData.weeklyChallenge.numCompleted);
		// The fifth helmet completes the challenge, records one completion, sends the analytics
		// event with WhichWeek "1" and sets the run's flag.
		Assert.Equal("1", FlurryAndroid.lastEventParameters["WhichWeek"]);
		Assert.True(CurrentGame.instance.weeklyChallenge);
		End();
		Assert.True(MysteryBoxReward.instance.gameObject.activeInHierarchy);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void ACompleteCollectionPackGivesItsRewardOnceAlsoAfterAReload()
	{
		Boot();
		// The first start opens the collection tab, so its screens subscribe before the reload
		// replaces them.
		UI.instance.Forward(UI.instance.meScreen);
		StandIn.Frames(30);
		UI.instance.meScreen.tabGroup.SwapTo(UI.Id.Collection);
		StandIn.Frames(30);
		// The screens are built anew; those of the first start must not answer the collection or the multiplier.
		Launch.Reload();
		// Pack 1 (the road trip: +1 multiplier): Hilux is owned from the start.
		PersistentData.garage.ownedCars.Add(PlayerCarId.AygoRed);
		// Together with the car owned from the start, these two cars make pack 1 complete.
		PersistentData.garage.ownedCars.Add(PlayerCarId.Kombi);
		UI.instance.Forward(UI.instance.meScreen);
		StandIn.Frames(30);
		UI.instance.meScreen.tabGroup.SwapTo(UI.Id.Collection);
		StandIn.Frames(30);
		// The true argument includes inactive list items. First throws if pack 1 is not in the
		// list.
		var item = Scene.Path("UI/meScreen/tabs/collectionTab").GetComponentsInChildren<CollectionScrollingListItem>(true).First(i => i.pack.id == 1);
		Assert.True(item.collectButton.gameObject.activeInHierarchy);
		Vector2 at = Scene.ScreenPoint(item.collectButton.gameObject);
		// tapat sends the tap to screen coordinates, so it must hit the button's touch box as a
		// player's finger would.
		Program.Command("tapat", at.x + " " + at.y);
		// The pack's reward raises the multiplier from 1 to 2 once, and only once. A handler left
		// over from the first start would answer too.
		Assert.Equal(2, PersistentData.progress.multiplier);
		Assert.True(CollectionReward.instance.gameObject.activeInHierarchy);
		Assert.False(item.collectButton.gameObject.activeInHierarchy);
		// The pack now reports nothing to collect. Its id is saved under "PP." plus the SaveData
		// type's full name, which is what keeps it rewarded after a reload.
		Assert.False(Collection.instance.CanCollectRewardForPack(item.pack));
		Assert.Contains("\"rewardedIds\":[1]", PlayerPrefs.GetString("PP." + typeof(Collection.SaveData).FullName));
		// Home's multiplier label is updated too, although Home is not on screen.
		Assert.Equal("x2", Scene.Path("UI/homeScreen/multiplierButton/label").GetComponent<SpriteMeshGlyphExt>().text);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void TheStatsTabShowsTheLifetimeFigures()
	{
		Boot();
		// A set finished in a run, then quitting on the mission summary and starting again: the set counts once.
		Run();
		for (int i = 0; i < 3; i++)
			Missions.instance.SetMissionCompleted(i);
		End();
		// Restarting on Application.persistentDataPath reloads the same save while the mission
		// summary is still pending.
		Launch.Start(Application.persistentDataPath);
		StandIn.Frames(5);
		// These lifetime figures are set directly so the tab has known values to show.
		PersistentData.lifetime.maxScore = 12345;
		PersistentData.lifetime.games = 7;
		PersistentData.dailyChallenge.numCompleted = 2;
		UI.instance.Forward(UI.instance.meScreen);
		StandIn.Frames(30);
		UI.instance.meScreen.tabGroup.SwapTo(UI.Id.Stats);
		StandIn.Frames(30);
		var stats = Scene.Path("UI/meScreen/tabs/statsTab").GetComponent<StatsTab>();
		// The rhs rows read: 0 is the best score through NumberHelper.Format, 2 is the games
		// played, 4 is the sets finished and 5 is the daily challenges completed.
		Assert.Equal(Toolbox.NumberHelper.Format(12345), stats.rhs[0].text);
		Assert.Equal("7", stats.rhs[2].text);
		// The set finished before the restart reads as 1, not 2.
		Assert.Equal("1", stats.rhs[4].text);
		Assert.Equal("2", stats.rhs[5].text);
		// The numerator shows the multiplier of 2 earned by finishing set 1.
		Assert.Equal("x2", stats.numerator.text);
		// The player's name shows the localised "me".
		Assert.Equal(Text.Get("me"), stats.playerName.text);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void TheFriendsListAndTheHudsNextFriendComeFromTheScoreTable()
	{
		Boot();
		// Two friends' scores kept by Facebook for the game.
		var scores = Prime31.Facebook.scores;
		foreach (var f in new[] { ("f1", "Ann", 500), ("f2", "Bob", 80) })
			scores[f.Item1] = new System.Collections.Generic.Dictionary<string, object> { { "user", new System.Collections.Generic.Dictionary<string, object> { { "id", f.Item1 }, { "name", f.Item2 } } }, { "score", f.Item3 } };
		// Logging in with Mates open shows the friends at once.
		UI.instance.Forward(UI.instance.matesScreen);
		StandIn.Frames(30);
		// The login callback ignores its result; the 30 frames that follow let the Mates list
		// fill.
		FacebookLogin.instance.Login(r => { });
		StandIn.Frames(30);
		Assert.True(FacebookMe.instance.valid);
		var names = Scene.Path("UI/matesScreen/tabs/matesTab/mateList").GetComponentsInChildren<MateScore>().Where(m => m.visible).Select(m => m.nameText.text).ToList();
		// The expected order is Ann at 500, Bob at 80, then the logged-in player.
		Assert.Equal(new[] { "Ann", "Bob", FacebookAndroid.userName }, names);

		Run();
		UI.instance.Forward(UI.instance.hudScreen);
		StandIn.Frames(30);
		var hud = Scene.Path("UI/hudScreen/tabs/hudTab").GetComponent<HudTab>();
		// At the start of the run the next friend to beat is Bob, at 80.
		Assert.Equal("80", hud.mateScoreText.text);
		for (int i = 0; i < 25; i++)
			NutManager.onCollected();
		StandIn.Frames(30);
		Assert.Equal("500", hud.mateScoreText.text);
		Assert.Empty(StandIn.exceptions);
	}
}
