/*
 * Drives the built game scene through the test harness to check that start-up reaches Home, and
 * that navigation, popups, banners, button sounds, the Back key and touch routing behave as they
 * do for a player. Each test boots through Boot or BootAfterTutorial. It then acts only through
 * Tap, Program.Command and StandIn's frame stepping, and reads state back from the UI singletons
 * and Scene.Path lookups. Every test ends by requiring StandIn.exceptions to be empty, so an
 * exception thrown inside the game fails the test even when every visible check passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Text = Toolbox.Text;

/// <summary>
/// Start-up to Home, navigation and the UI plumbing: taps go through
/// MyInput and the touch boxes to the buttons, as the player's do.
/// </summary>
public class NavigationTests
{
	/// <summary>Builds the scene on a save (fresh unless given) and runs it until Home is on view.</summary>
	static string Boot(string folder = null)
	{
		// Launch.Start returns the save folder it used. Passing that folder back into a later Boot
		// relaunches on the same save, which BootAfterTutorial and the first test rely on.
		folder = Launch.Start(folder);
		// RunUntil steps frames until the condition holds or 600 frames pass. On a timeout the
		// message lists every collected exception, which is usually why Home never arrived.
		Assert.True(StandIn.RunUntil(() => UI.instance.currentScreen == UI.instance.homeScreen, 600), string.Join("\n", StandIn.exceptions));
		// A few extra frames let Home's arrival settle before any tap.
		StandIn.Frames(10);
		return folder;
	}

	/// <summary>A player who has done the tutorial: the save says so and the game is launched again.</summary>
	static void BootAfterTutorial()
	{
		string folder = Boot();
		// The flag is changed in memory and then written by Save. Without the write, the relaunch
		// would read a save without it and Home's nav would stay hidden.
		PersistentData.lifetime.completedTutorial = true;
		PersistentData.instance.Save(true);
		StandIn.Frames(2);
		Boot(folder);
	}

	static void Tap(string path)
	{
		// Checking the path first makes a wrong or renamed path fail here, with a clear null,
		// rather than inside the tap command.
		Assert.NotNull(Scene.Path(path));
		Program.Command("tap", path);
	}

	static bool Shown(string path)
	{
		GameObject go = Scene.Path(path);
		// A missing object reads as not shown rather than raising an error. An object that is
		// active itself but sits under an inactive parent also reads as not shown.
		return go != null && go.activeInHierarchy;
	}

	static string CurrentTab()
	{
		// For example, this gives "garageTab" right after Me opens.
		return UI.instance.currentScreen.tabGroup.currentTab.name;
	}

	[Fact]
	public void BootShowsHomeAloneWithItsNavHiddenUntilTheTutorialIsDone()
	{
		string folder = Boot();
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);
		// Every active object with a UIScreen component is collected. Any screen left on beside
		// Home therefore fails the test with its name in the list.
		Assert.Equal(new[] { "homeScreen" }, StandIn.AllGameObjects.Where(o => o.activeInHierarchy && o.GetComponent<UIScreen>() != null).Select(o => o.name));
		Assert.False(UI.instance.background.visible);
		Assert.False(Shown("UI/homeScreen/nav"));
		// The nav labels are already localised through Text.Get while the nav itself is hidden.
		Assert.Equal(Text.Get("challenges"), Scene.Path("UI/homeScreen/nav/challenges/label").GetComponent<SpriteMeshGlyphExt>().text);

		PersistentData.lifetime.completedTutorial = true;
		PersistentData.instance.Save(true);
		StandIn.Frames(2);
		// This is the relaunch on the same folder, now with the tutorial marked done, so the nav
		// is shown.
		Boot(folder);
		Assert.True(Shown("UI/homeScreen/nav/pitstop"));
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void NavButtonsChangeTheScreenOrTheTabAndBackReturns()
	{
		BootAfterTutorial();
		// Me opens on its garage tab and hides Home, and it turns on the background that Home
		// keeps off.
		Tap("UI/homeScreen/nav/me");
		Assert.Same(UI.instance.meScreen, UI.instance.currentScreen);
		Assert.Equal("garageTab", CurrentTab());
		Assert.False(Shown("UI/homeScreen"));
		Assert.True(UI.instance.background.visible);

		Tap("UI/meScreen/nav/stats");
		Assert.Equal("statsTab", CurrentTab());
		// Selecting a tab puts its nav button in Selected and returns the previously selected
		// button to Up.
		Assert.Equal(Button.State.Selected, Scene.Path("UI/meScreen/nav/stats").GetComponent<Button>().state);
		Assert.Equal(Button.State.Up, Scene.Path("UI/meScreen/nav/garage").GetComponent<Button>().state);

		// The counters open the Bank; Back walks the screens back to Home.
		Tap("UI/meScreen/currencyButton");
		// The counters lead to the pitstop screen on its bank tab. Back from there returns to Me
		// rather than Home, so screens are walked back in the order they were opened.
		Assert.Same(UI.instance.pitstopScreen, UI.instance.currentScreen);
		Assert.Equal("bankTab", CurrentTab());
		Tap("UI/pitstopScreen/nav/back");
		Assert.Same(UI.instance.meScreen, UI.instance.currentScreen);
		Tap("UI/meScreen/nav/back");
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void TheHintBarComesAfterSevenIdleSecondsOnHomeAndGoesOnAScreenChange()
	{
		BootAfterTutorial();
		// The test needs 150 frames still short of the idle delay and 240 past it. If a frame is a
		// thirtieth of a second, as RunTests' Seconds counts, that is 5 s without the bar and 8 s
		// with it.
		StandIn.Frames(150);
		Assert.False(HintBar.instance.isActive);
		StandIn.Frames(90);
		Assert.True(HintBar.instance.isActive);
		Assert.Equal(Text.Get("hintsbar_boostsandpowerups"), HintBar.instance.text.text);
		// The saved hint counter has advanced to 1 once the first Home hint is shown.
		Assert.Equal(1, PersistentData.misc.nextHomeScreenHint);

		Tap("UI/homeScreen/nav/challenges");
		Assert.False(HintBar.instance.isActive);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void APopupShowsItsButtonsFreezesTimeAndReturnsTheButtonTapped()
	{
		BootAfterTutorial();
		// The multiplier popup shows only its OK button. Its timeScale of 0 stops Unity's scaled
		// time until the popup closes.
		Tap("UI/homeScreen/multiplierButton");
		Assert.True(Shown("UI/popup/okButton"));
		Assert.False(Shown("UI/popup/backButton"));
		Assert.Equal(Text.Get("score_multiplier"), Popup.instance.titleText.text);
		Assert.Equal(0f, Time.timeScale);
		// The screen under it takes no taps meanwhile.
		Tap("UI/homeScreen/nav/me");
		// The tap on Me was swallowed by the popup, so the screen has not changed.
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);
		Tap("UI/popup/okButton");
		Assert.True(Popup.instance.hidden);
		Assert.Equal(1f, Time.timeScale);

		var results = new List<PopupResult>();
		// Each button tapped is handed to the callback, so results records exactly what the popup
		// returned.
		Popup.instance.Show(PopupButtonConfig.TwoButtons, results.Add);
		// Two frames let the popup lay out both buttons before they are checked.
		StandIn.Frames(2);
		Assert.True(Shown("UI/popup/okButton") && Shown("UI/popup/backButton"));
		Tap("UI/popup/backButton");
		Assert.Equal(new[] { PopupResult.Cancel }, results);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void QueuedBannersSlideInAndOutOneAfterAnother()
	{
		BootAfterTutorial();
		Notification banner = Notification.instance;
		var arrivals = new List<string>();
		// Each arrival is recorded together with the banner root's x at that moment. This shows
		// that onNotification fires once the slide-in has reached x=0, not when the banner is
		// queued.
		Notification.onNotification += type => arrivals.Add(type + " at x=" + banner.root.localPosition.x);
		banner.AddPendingNotification(NotificationType.MissionComplete, "First");
		banner.AddPendingNotification(NotificationType.Spanners, "Second");

		StandIn.Frames(5);
		// Five frames in, the root lies strictly between its off-screen rest at -1600 and its
		// shown place at 0.
		Assert.InRange(banner.root.localPosition.x, -1599f, -1f);
		StandIn.Frames(30);
		// Only the first banner has arrived after 35 frames; the second waits in the queue.
		Assert.Equal(new[] { "MissionComplete at x=0" }, arrivals);
		Assert.True(banner.missionComplete.gameObject.activeInHierarchy);
		Assert.Equal("First", banner.missionCompleteText.text);

		StandIn.Frames(90);
		Assert.Equal(new[] { "MissionComplete at x=0", "Spanners at x=0" }, arrivals);
		// The first banner's object is hidden when the second arrives, so only one banner shows at
		// a time.
		Assert.False(banner.missionComplete.gameObject.activeInHierarchy);
		Assert.Equal("Second", banner.spannersText.text);
		StandIn.Frames(90);
		// Another 90 frames take the root back off-screen, and the show dump no longer contains
		// the second banner's text.
		Assert.Equal(-1600f, banner.root.localPosition.x);
		Assert.DoesNotContain("Second", Program.Command("show", ""));
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void AButtonTapPlaysItsSelectSoundUnlessSoundEffectsAreOff()
	{
		BootAfterTutorial();
		// oneShots records every clip played through PlayOneShot on the Sound source. Clearing it
		// leaves only the sounds of the taps below.
		List<AudioClip> played = Scene.Path("Sound").GetComponent<AudioSource>().oneShots;
		played.Clear();
		Tap("UI/homeScreen/nav/me");
		Assert.Equal(new[] { AudioClipId.MenuSelect.ToString() }, played.Select(c => c.name));

		// With sound effects off the tap still navigates, but it adds no clip, so the list keeps
		// its single entry.
		Settings.instance.sfxOn = false;
		Tap("UI/meScreen/nav/back");
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);
		Assert.Single(played);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void TheBackKeyClosesThePopupThenWalksScreensPausesResumesAndQuits()
	{
		BootAfterTutorial();
		var results = new List<PopupResult>();
		Popup.instance.Show(PopupButtonConfig.TwoButtons, results.Add);
		// With a popup open, the Back key only closes the popup as Cancel and does not also walk
		// the screens.
		Program.Command("back", "");
		Assert.Equal(new[] { PopupResult.Cancel }, results);
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);

		Tap("UI/homeScreen/nav/mates");
		Program.Command("back", "");
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);

		// The score screen has no Back button: the key goes Home, and on Home it quits.
		UI.instance.Forward(UI.instance.scoreScreen);
		// Thirty frames let the score screen arrive before the key is pressed.
		StandIn.Frames(30);
		Program.Command("back", "");
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);
		Assert.False(StandIn.quitRequested);
		Program.Command("back", "");
		Assert.True(StandIn.quitRequested);

		// touchBox2 on Home's tab starts a run, which moves to the HUD screen.
		Tap("UI/homeScreen/tabs/homeTab/touchBox2");
		Assert.Equal(GameState.Playing, GameStateManager.state);
		Assert.Same(UI.instance.hudScreen, UI.instance.currentScreen);
		// During play, Back pauses and opens the pause screen. A second Back resumes into
		// Resuming, not straight into Playing.
		Program.Command("back", "");
		Assert.Equal(GameState.Paused, GameStateManager.state);
		Assert.Same(UI.instance.pauseScreen, UI.instance.currentScreen);
		Program.Command("back", "");
		Assert.Equal(GameState.Resuming, GameStateManager.state);
		Assert.Same(UI.instance.hudScreen, UI.instance.currentScreen);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void ATouchReachesAButtonOnlyInsideItsBoxAndOnlyInTheCurrentInputLayer()
	{
		BootAfterTutorial();
		Button me = Scene.Path("UI/homeScreen/nav/me").GetComponent<Button>();
		int ended = 0;
		me.onTouchEnded += (b, t) => ended++;
		// This is the button's centre in screen coordinates, so the touches below go through
		// MyInput's boxes.
		Vector2 on = Scene.ScreenPoint(me.gameObject);

		// Down shows the pressed look; sliding off the box loses the touch without a tap.
		StandIn.TouchDown(on);
		StandIn.Frame();
		// A touch that is down and still inside the box shows the Down state.
		Assert.Equal(Button.State.Down, me.state);
		// The move goes 300 units off the box before the release, so the button returns to Up and
		// onTouchEnded is never raised.
		StandIn.TouchMove(on + new Vector2(0, 300));
		StandIn.TouchUp(on + new Vector2(0, 300));
		StandIn.Frames(3);
		Assert.Equal(Button.State.Up, me.state);
		Assert.Equal(0, ended);

		// While a popup holds the input layer the button gets nothing; once it is closed, a tap lands.
		MyInput.instance.PushInputLayer(InputLayer.Popup);
		StandIn.TouchDown(on);
		StandIn.TouchUp(on);
		StandIn.Frames(3);
		Assert.Equal(0, ended);
		// Popping the layer restores the button's layer, and the same tap now ends on the button
		// exactly once.
		MyInput.instance.PopInputLayer();
		StandIn.TouchDown(on);
		StandIn.TouchUp(on);
		StandIn.Frames(3);
		Assert.Equal(1, ended);
		Assert.Empty(StandIn.exceptions);
	}
}
