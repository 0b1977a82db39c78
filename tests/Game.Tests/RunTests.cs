/*
 * Plays real runs in the built scene. Boot starts a fresh game and waits on Home; Play taps Home's
 * tap-to-play; the tests then advance time with Seconds and drive the car through swipe, tap, hit,
 * land, menu and gui commands. Results are read from CurrentGame's counters, ChunkManager,
 * PowerupManager, Shield, the game state and the text dump that commands such as "show" return.
 * Clean fails with every collected exception's type, message and stack trace. Tests that never
 * call it do not check exceptions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The run: start from Home, steer, the endless track, nuts and pickups, powerups, the shield and +5
/// boosts, pause, save-me, game over and the tutorial, played through the host's scene (run.txt) with the host's
/// swipes, taps and delivered contacts.
/// </summary>
public class RunTests
{
	/// <summary>
	/// This is the path prefix shared by every HUD control tapped below.
	/// </summary>
	const string Hud = "UI/hudScreen/tabs/hudTab/";

	/// <summary>Boots a fresh game to Home; tutorialDone marks the tutorial as played (the first Home was shown before it).</summary>
	static void Boot(bool tutorialDone = true)
	{
		Launch.Start();
		StandIn.Frames(90); // Home settles (its arrival may bring an ad that holds input for a second)
		// The flag is set after Home has already loaded the save. A test that passes false
		// therefore gets the tutorial on its first run.
		PersistentData.lifetime.completedTutorial = tutorialDone;
	}

	/// <summary>Taps Home's tap-to-play.</summary>
	static void Play()
	{
		// touchBox1 is the tap-to-play box on Home's tab.
		Program.Command("tap", "UI/homeScreen/tabs/homeTab/touchBox1");
	}

	static void Seconds(float s)
	{
		// Thirty frames count as a second, truncated toward zero. For example, 1.5 gives 45 frames
		// and 0.1 gives 3.
		StandIn.Frames((int)(s * 30));
	}

	/// <summary>As a level designer would place them: every pickup spot of the track gives this pickup.</summary>
	static void PlacePickups(PickupType type)
	{
		// Only the locators that exist when this runs are changed, so every test calls it before
		// Play.
		foreach (PickupLocator locator in UnityEngine.Object.FindObjectsOfType(typeof(PickupLocator)))
		{
			locator.letGameDecideWhichType = false;
			locator.type = type;
		}
	}

	static void Clean()
	{
		// The message lists each exception on its own line, so the failure shows every error at
		// once.
		Assert.True(StandIn.exceptions.Count == 0, string.Join("\n", StandIn.exceptions.Select(e => e.GetType().Name + ": " + e.Message + " " + e.StackTrace)));
	}

	static CurrentGame Game { get { return CurrentGame.instance; } }

	[Fact]
	public void TapToPlayStartsARunOnTheHudWithTheTrackBuilt()
	{
		Boot();
		Play();
		Assert.Equal(GameState.Playing, GameStateManager.state);
		Assert.Same(UI.instance.hudScreen, UI.instance.currentScreen);
		// A run starts at SpeedSlow on a StartNormal chunk, with at least four chunks already
		// built ahead.
		Assert.Equal(ChunkManager.SpeedSlow, ChunkManager.instance.speed);
		Transform track = ChunkManager.instance.chunksRoot;
		Assert.Equal(ChunkType.StartNormal, track.GetChild(0).GetComponent<Chunk>().type);
		Assert.True(track.childCount >= 4);
		Seconds(2);
		// Two seconds are 60 frames. More than 16 ticks shows the game clock advanced on the HUD.
		Assert.True(Game.ticks > 16);
		Clean();
	}

	[Fact]
	public void SwipesChangeLaneJumpDuckAndSlamAndObstaclesBounce()
	{
		Boot();
		Play();
		Program.Command("swipe", "left");
		// One swipe left moves to the Left lane, shifts the track's chunkX to 4 and counts one
		// lane change.
		Assert.Equal(ChunkManager.CurrentLane.Left, ChunkManager.instance.currentLane);
		Assert.Equal(4f, ChunkManager.instance.chunkX);
		Assert.Equal(1, Game.laneChangeCount);

		Program.Command("swipe", "up");
		Assert.Equal(1, Game.jumpCount);
		// A jump gives the car an upward velocity of 16.5.
		Assert.Equal(16.5f, PlayerCar.instance.theRigidbody.velocity.y);
		// Airborne, a swipe down slams (and ducks); on the road again it only ducks.
		Program.Command("swipe", "down");
		// A swipe down while airborne counts a slam. After land, the same swipe only ducks; the
		// slam also ducked, so duckCount reaches 2 while slamCount stays 1.
		Assert.Equal(1, Game.slamCount);
		Program.Command("land", "");
		Program.Command("swipe", "down");
		Assert.Equal(1, Game.slamCount);
		Assert.Equal(2, Game.duckCount);

		// A bounce sends the car back to the lane it left.
		Program.Command("hit", "Bounce");
		// A Bounce contact is counted, returns the car to Centre with chunkX back at 0, and does
		// not end the run.
		Assert.Equal(1, Game.bounceOffParkedVehicleCount);
		Assert.Equal(ChunkManager.CurrentLane.Centre, ChunkManager.instance.currentLane);
		Assert.Equal(0f, ChunkManager.instance.chunkX);
		Assert.Equal(GameState.Playing, GameStateManager.state);
		Clean();
	}

	[Fact]
	public void TheTrackSpawnsAndRecyclesChunksAndSpeedsUp()
	{
		Boot();
		Play();
		var entered = new System.Collections.Generic.Dictionary<Chunk, int>();
		// Entries are counted per Chunk instance. A count of 2 or more means the same object came
		// round again.
		ChunkManager.onPlayerCarDidEnterChunk += (chunk, previous) => entered[chunk] = entered.TryGetValue(chunk, out int n) ? n + 1 : 1;
		Seconds(40);
		// Forty seconds reach SpeedMedium, and eighty reach SpeedFast.
		Assert.Equal(ChunkManager.SpeedMedium, ChunkManager.instance.speed);
		Seconds(40);
		Assert.Equal(ChunkManager.SpeedFast, ChunkManager.instance.speed);
		Assert.True(ChunkManager.instance.fastCount > 0);
		Assert.True(entered.Values.Max() >= 2);  // a chunk the car left came back round
		// Recycling keeps no more than six chunks under the root at once.
		Assert.True(ChunkManager.instance.chunksRoot.childCount <= 6);
		Clean();
	}

	[Fact]
	public void NutsAddToScoreAndWalletAndTheDoublerDoublesThem()
	{
		Boot();
		// The doubler is given before Play so that it applies to the whole run.
		BoostsManager.instance.SetCount(BoostType.NutDoubler, 1);
		int wallet = Currency.instance.nuts;
		int collected = 0;
		NutManager.onCollected += () => collected++;
		Play();
		Seconds(10);
		Assert.True(collected >= 10);
		// The handler counts collections once, while the run counts nuts doubled. For example, 10
		// collections give 20 nuts, and the wallet grows by the same 20.
		Assert.Equal(2 * collected, Game.nuts);
		Assert.Equal(wallet + Game.nuts, Currency.instance.nuts);
		int m = Multiplier.instance.GetCurrent();
		// Points are ticks times m plus nuts times m times 4. For example, 300 ticks and 20 nuts
		// at m=1 give 300 + 80 = 380.
		Assert.Equal(Game.ticks * m + Game.nuts * m * 4, Game.points);
		Assert.Contains(Game.nuts.ToString(), Program.Command("show", ""));
	}

	[Fact]
	public void ASpannerPickupIsCountedAndPaid()
	{
		Boot();
		PlacePickups(PickupType.Spanner);
		Play();
		Seconds(6);
		Assert.True(Game.spannerCount >= 1);
		// Each spanner is paid into the wallet one for one.
		Assert.Equal(Game.spannerCount, Currency.instance.spanners);
		// The pool keeps no more than one spanner pickup active at a time.
		Assert.True(PickupPool.instance.GetNumActivePickups(PickupType.Spanner) <= 1);
	}

	[Fact]
	public void APowerupLastsItsLevelsDurationThenExpires()
	{
		Boot();
		PowerupManager.instance.SetLevel(PowerupType.Hoover, 1);
		PlacePickups(PickupType.PowerupHoover);
		int activatedAt = -1, expiredAt = -1;
		PowerupManager.onPowerupActivated += (type, ticks) => activatedAt = Game.ticks;
		PowerupManager.onPowerupExpired += type => expiredAt = Game.ticks;
		Play();
		// The test waits up to 300 frames for the first Hoover pickup.
		Assert.True(StandIn.RunUntil(() => activatedAt >= 0, 300));
		Assert.True(PowerupManager.instance.IsActive(PowerupType.Hoover));
		Assert.True(Sucker.instance.model.activeSelf);
		Assert.True(StandIn.RunUntil(() => expiredAt >= 0, 300));
		// At level 1 the Hoover lasts exactly seven seconds of ticks between activation and
		// expiry.
		Assert.Equal(7 * CurrentGame.NumTicksPerSecond, expiredAt - activatedAt);
		Assert.False(PowerupManager.instance.IsActive(PowerupType.Hoover));
		Assert.Equal(1, Game.suckerCount);
	}

	[Fact]
	public void RocketRobinGivenJustAfterASpeedChangeFliesAtCruiseSpeed()
	{
		Boot();
		PowerupManager.instance.SetLevel(PowerupType.RocketRobin, 1);
		PlacePickups(PickupType.Unknown);
		Chunk entered = null;
		ChunkManager.onPlayerCarDidEnterChunk += (chunk, previous) => entered = chunk;
		Play();
		// The test waits up to 1500 frames for the car to enter a transition chunk, where a speed
		// change is still pending.
		Assert.True(StandIn.RunUntil(() => entered != null && entered.isTransition, 1500));
		// Given from the control panel while the transition's speed change still waits.
		Program.Command("menu", "");
		Program.Command("gui", "PowerupManager");
		Program.Command("gui", "Give RocketRobin");
		Assert.True(StandIn.RunUntil(() => Shuttle.instance.state == ShuttleState.Cruising, 90));
		Seconds(1.5f);
		// Once cruising, the speed is the shuttle's cruise speed, and the transition's pending
		// change has not overwritten it.
		Assert.Equal(Shuttle.CruiseChunkSpeed, ChunkManager.instance.speed);
		Clean();
	}

	[Fact]
	public void TheShieldAbsorbsOneDeathHit()
	{
		Boot();
		BoostsManager.instance.SetCount(BoostType.IndestructableCar, 1);
		Play();
		// Before second 5 neither the HUD button nor a double tap switches it on.
		Seconds(2);
		// Two seconds in, both the HUD button and a double tap are ignored.
		Program.Command("tap", Hud + "shieldButton");
		Program.Command("doubletap", "768 1024");
		Assert.False(Shield.instance.isActive);
		Seconds(3);
		// After five seconds the double tap turns the shield on, and the dump it returns no longer
		// lists the shield button.
		Assert.DoesNotContain(Hud + "shieldButton", Program.Command("doubletap", "768 1024"));
		Assert.True(Shield.instance.isActive);
		// Turning the shield on uses up the single boost.
		Assert.Equal(0, BoostsManager.instance.GetCount(BoostType.IndestructableCar));
		Program.Command("hit", "Death");
		Assert.Equal(GameState.Playing, GameStateManager.state);
		// The first Death hit is absorbed and the shield ends. The second goes to SaveMe.
		Assert.Equal(ShieldState.Ended, Shield.instance.state);
		Program.Command("hit", "Death");
		Assert.Equal(GameState.SaveMe, GameStateManager.state);
	}

	[Fact]
	public void ThePlus5BoostIsOfferedAndTaken()
	{
		Boot();
		BoostsManager.instance.SetCount(BoostType.MultiplierPlus5, 1);
		Play();
		Seconds(1.5f);
		Program.Command("tap", Hud + "multiplierPlus5Button");
		// The +5 button is offered by 1.5 s. Tapping it sets plus5 and uses up the boost.
		Assert.True(Game.plus5);
		Assert.Equal(0, BoostsManager.instance.GetCount(BoostType.MultiplierPlus5));
	}

	[Fact]
	public void PauseFreezesTheRunAndResumeCountsDown()
	{
		Boot();
		Play();
		Program.Command("tap", Hud + "pauseButton");
		Assert.Equal(GameState.Paused, GameStateManager.state);
		Assert.Same(UI.instance.pauseScreen, UI.instance.currentScreen);
		int ticks = Game.ticks;
		Seconds(2);
		// The tick count does not move while paused.
		Assert.Equal(ticks, Game.ticks);
		Program.Command("tap", "UI/pauseScreen/resumeButton");
		// Resume goes through Resuming. Playing must return within 150 frames, and ticks must move
		// again within 30.
		Assert.Equal(GameState.Resuming, GameStateManager.state);
		Assert.True(StandIn.RunUntil(() => GameStateManager.state == GameState.Playing, 150));
		Assert.True(StandIn.RunUntil(() => Game.ticks > ticks, 30));
	}

	[Fact]
	public void ADeathOffersSaveMeThenTheRunEndsOnTheScoreScreen()
	{
		Boot();
		// One spanner makes the first save-me affordable.
		Currency.instance.IncreaseBy(CurrencyType.Spanners, 1);
		Play();
		Seconds(3);
		Program.Command("hit", "Death");
		Assert.Equal(GameState.SaveMe, GameStateManager.state);
		// The box's UI appears within 60 frames of the death.
		Assert.True(StandIn.RunUntil(() => SaveMeBox.instance.uiRoot.activeSelf, 60));
		Program.Command("tap", "UI/saveMeBox/uiRoot/saveMeButton");
		Assert.Equal(GameState.Playing, GameStateManager.state);
		Assert.Equal(0, Currency.instance.spanners);
		// Paying spends the spanner, resumes play and counts one save-me.
		Assert.Equal(1, Game.saveMeCount);

		// Too few spanners the second time: the box times out and the run ends.
		Seconds(3);
		Program.Command("hit", "Death");
		// With no spanners left the box times out. The run settles in Ended or Idle and then
		// reaches the score screen.
		Assert.True(StandIn.RunUntil(() => GameStateManager.state == GameState.Ended || GameStateManager.state == GameState.Idle, 600));
		Assert.True(StandIn.RunUntil(() => UI.instance.currentScreen == UI.instance.scoreScreen, 600));
		// The lifetime figures take this run's games played, best score and nut total.
		Assert.Equal(1, PersistentData.lifetime.games);
		Assert.Equal(Game.points, PersistentData.lifetime.maxScore);
		Assert.Equal(Game.nuts, PersistentData.lifetime.totalNuts);
		string shown = Program.Command("show", "");
		Assert.Contains(Game.points.ToString(), shown);
		Assert.Contains(Toolbox.Text.Get("new_best"), shown);

		// A run below the best shows its own score, not "New best!".
		Program.Command("tap", "UI/scoreScreen/tapToStartButton");
		Program.Command("hit", "Death");
		Assert.True(StandIn.RunUntil(() => GameStateManager.state == GameState.Idle && UI.instance.currentScreen == UI.instance.scoreScreen, 900));
		shown = Program.Command("show", "");
		Assert.True(Game.points < PersistentData.lifetime.maxScore);
		// The score line shows this run's points, and the "new best" text is absent.
		Assert.Contains("scoreNutsMultiplier/scoreText: " + Game.points, shown);
		Assert.DoesNotContain(Toolbox.Text.Get("new_best"), shown);
		Clean();
	}

	[Fact]
	public void AfterALevelReloadARunPlaysAndNoHandlerOfTheRunsDestroyedObjectsIsLeft()
	{
		Boot();
		Launch.Reload();
		// Reload read the save again, so the flag must be set again before Play.
		PersistentData.lifetime.completedTutorial = true; // the reload read the save again
		Play();
		Assert.Same(UI.instance.hudScreen, UI.instance.currentScreen);
		Seconds(2);
		Assert.True(Game.ticks > 16);
		Program.Command("hit", "Death");
		Assert.Equal(GameState.SaveMe, GameStateManager.state);
		Clean();
		// These are the run's component types whose destroyed instances must not stay subscribed.
		var run = new[] { typeof(ChunkManager), typeof(CurveController), typeof(Fireworks), typeof(Missions), typeof(PowerupManager), typeof(Sky), typeof(TutorialUI),
			typeof(CurrentGame), typeof(PlayerCar), typeof(Shield), typeof(Shuttle), typeof(Tutorial), typeof(NutManager), typeof(PickupPool), typeof(HudTab) };
		// Reflection reads every static delegate field in the game's assembly. Types with open
		// generic parameters are skipped because their static fields cannot be read.
		var stale = typeof(Main).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))
			.SelectMany(f => ((Delegate)f.GetValue(null))?.GetInvocationList() ?? new Delegate[0])
			.Where(h => h.Target is UnityEngine.Object o && o == null && run.Contains(o.GetType()))
			.Select(h => h.Target.GetType().Name + "." + h.Method.Name);
		Assert.Empty(stale);
	}

	[Fact]
	public void TheFirstRunIsTheTutorialAndRestartsOnADeath()
	{
		Boot(false);
		Play();
		Assert.True(Tutorial.instance.isActive);
		Assert.True(TutorialUI.instance.gameObject.activeSelf);
		// The first run starts on a StartTutorial chunk and shows "Swipe left", with only the left
		// key visible.
		Assert.Equal(ChunkType.StartTutorial, ChunkManager.instance.chunksRoot.GetChild(0).GetComponent<Chunk>().type);
		Assert.Contains("tutorialUI/text: Swipe left", Program.Command("show", ""));
		Assert.True(TutorialUI.instance.keyLeft.visible && !TutorialUI.instance.keyUp.visible);
		// Each swipe returns the dump with the next instruction, in the order left, right, up,
		// down.
		Assert.Contains("tutorialUI/text: Swipe right", Program.Command("swipe", "left"));
		Assert.Contains("tutorialUI/text: Swipe up", Program.Command("swipe", "right"));
		Assert.True(TutorialUI.instance.keyUp.visible && !TutorialUI.instance.keyLeft.visible);
		Assert.Contains("tutorialUI/text: Swipe down", Program.Command("swipe", "up"));
		// Landing first makes the swipe down a duck and not a slam.
		Program.Command("land", "");
		string shown = Program.Command("swipe", "down");
		Assert.Contains("tutorialUI/text: Here's a shield", shown);
		Assert.Contains("hudTab/shieldButton (Up)", shown);
		// The tutorial hands over one shield boost and readies the shield.
		Assert.True(Shield.instance.isReady);
		Assert.Equal(1, BoostsManager.instance.GetCount(BoostType.IndestructableCar));
		Seconds(3);
		Assert.True(Game.nuts > 0);
		Program.Command("hit", "Death");
		// A death during the tutorial restarts it instead of ending the run. The step goes back to
		// "Swipe left", and the shield boost is taken away.
		Assert.Equal(GameState.Playing, GameStateManager.state);
		Assert.Equal(1, Tutorial.instance.restartCount);
		Assert.Contains("tutorialUI/text: Swipe left", Program.Command("show", ""));
		Assert.Equal(0, BoostsManager.instance.GetCount(BoostType.IndestructableCar));
		Assert.False(Shield.instance.isReady);
		// The HUD shows the restarted run's figures.
		var counters = Scene.Path(Hud + "scoreNutsMultiplier").GetComponent<ScoreNutsMultiplier>();
		// The HUD counters reset to 0 with the restart.
		Assert.Equal("0", counters.scoreText.text);
		Assert.Equal("0", counters.nutsText.text);
		// The tutorial finishes within 600 frames, saves completedTutorial, and leaves a Slow
		// chunk last on the track.
		Assert.True(StandIn.RunUntil(() => !Tutorial.instance.isActive, 600));
		Assert.True(PersistentData.lifetime.completedTutorial);
		Assert.Equal(ChunkType.Slow, ChunkManager.instance.chunksRoot.GetChild(ChunkManager.instance.chunksRoot.childCount - 1).GetComponent<Chunk>().type);
	}
}
