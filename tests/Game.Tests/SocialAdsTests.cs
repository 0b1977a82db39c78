/*
 * Drives the whole game scene through its social, ad and analytics paths and checks what the game
 * sent to the plugin classes, read back from their recording fields such as lastDialog,
 * lastShownLocation or loggedEvents. Each test boots through Boot, moves between screens with
 * ChangeScreen or taps buttons by scene path through Tap, and advances time only by StandIn frame
 * counts. StandIn.exceptions collects errors the game raised, and most tests require it to be
 * empty. Setups that must happen before the objects' Start go in Boot's before callback. Private
 * ad fields are changed through reflection with Any.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The social, ads and analytics jobs: bragging, the Facebook login reward, Google Play,
/// rate this app, profile pictures, back-end choice, interstitial and house ads, remove ads, analytics,
/// the garage's info popup and the settings' links and audio toggles.
/// </summary>
public class SocialAdsTests
{
	/// <summary>
	/// Covers instance, static, public and private members so reflection can reach private fields
	/// such as _adMinSecs, _numAdsShown and the static firsttime.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Builds the scene with a fresh save (unless given); before runs after the objects woke and before their Start.</summary>
	static void Boot(Action before = null, string folder = null)
	{
		// A null folder means a fresh save; passing a folder from an earlier Boot reloads that
		// save, which is how the Facebook test checks a second launch.
		Launch.Start(folder, before);
		StandIn.Frames(5);
	}

	static object Call(object target, string method, params object[] args)
	{
		// The overload is picked by the runtime types of the arguments, so a null argument throws
		// at GetType and a boxed int only matches an int parameter.
		return target.GetType().GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
	}

	/// <summary>Taps the button at a path, which must be on view; returns what the screen shows then.</summary>
	static string Tap(string path)
	{
		// The command returns what the screen shows, so callers can look for text such as a web
		// view line in the result.
		string shown = Program.Command("tap", path);
		// A missing path or a hidden button fails the test here with the command's own message,
		// rather than letting the tap silently do nothing.
		Assert.False(shown.StartsWith("no object") || shown.StartsWith("not on view"), shown);
		return shown;
	}

	static void ToHome()
	{
		// Fails if the home screen is not current within RunUntil's limit of 300.
		Assert.True(StandIn.RunUntil(() => UI.instance.currentScreen == UI.instance.homeScreen, 300));
	}

	[Fact]
	public void BraggingOnFacebookAndTwitterPaysTheShownRewardOnce()
	{
		Boot();
		UI.instance.Forward(UI.instance.scoreScreen);
		StandIn.Frames(30);
		SocialBrag brag = SocialBrag.instance;
		// Shows the reward labels so that each button pays its reward when tapped; the counts are
		// taken afterwards as the baseline.
		brag.ShowRewards(true);
		int nuts = Currency.instance.nuts, spanners = Currency.instance.spanners;

		Tap("UI/scoreScreen/tabs/scoreTab/socialBrag/facebookButton");
		Assert.Equal("stream.publish", FacebookAndroid.lastDialog);
		Assert.Equal("https://example.com/game", FacebookAndroid.lastDialogParameters["link"]);
		// The button locks once used, which is what keeps a second tap from paying again.
		Assert.True(brag.facebookButton.isLocked);
		Tap("UI/scoreScreen/tabs/scoreTab/socialBrag/twitterButton");
		// The tweet must carry the current score; the null check turns a missing tweet into a
		// failed Contains rather than an exception.
		Assert.Contains(CurrentGame.instance.points.ToString(), TwitterAndroid.lastStatusUpdate ?? "");

		// One button shows the nut reward, the other the spanner reward.
		Assert.Equal(nuts + 250, Currency.instance.nuts);
		Assert.Equal(spanners + 1, Currency.instance.spanners);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void FacebookLoginFromMatesPaysItsRewardOnce()
	{
		// A named folder keeps the save, so the second Boot sees hadFBLoginReward still set.
		string folder = Launch.NewFolder();
		Boot(null, folder);
		int spanners = Currency.instance.spanners;
		ChangeScreen(UI.instance.matesScreen);

		Tap("UI/matesScreen/tabs/matesTab/mateList/facebookLoginButton");
		// The popup opened in reward mode because this save has not yet had the login reward.
		Assert.True(FacebookPopup.instance.reward);
		Tap("UI/facebookPopup/gfx/rewardButton");

		Assert.True(FBManager.system.IsSessionValid());
		Assert.True(PersistentData.lifetime.hadFBLoginReward);
		Assert.Equal(spanners + 1000, Currency.instance.spanners);
		Assert.True(FacebookMe.instance.valid);
		Assert.Equal(FacebookAndroid.userName, FacebookMe.instance.meName);

		// The +1000 text must be gone from the screen once the reward is taken.
		Assert.DoesNotContain("+1000", Program.Command("show", ""));
		Assert.Empty(StandIn.exceptions);

		// Logged out at the next start, a login offers only OK and pays nothing.
		Boot(null, folder);
		ChangeScreen(UI.instance.matesScreen);
		Tap("UI/matesScreen/tabs/matesTab/mateList/facebookLoginButton");
		Assert.DoesNotContain("1000", Program.Command("show", ""));
		// Without a reward the popup has no close button, so rewardButton is the only way out.
		Assert.False(FacebookPopup.instance.closeButton.gameObject.activeInHierarchy);
		Tap("UI/facebookPopup/gfx/rewardButton");
		Assert.True(FBManager.system.IsSessionValid());
		// Spanners are still the first baseline plus 1000, so the second login paid nothing.
		Assert.Equal(spanners + 1000, Currency.instance.spanners);
	}

	[Fact]
	public void GooglePlaySignInThenLeaderboardsAndAchievementsFromHome()
	{
		Boot();
		ToHome();

		// An achievement completed before signing in is reported once signed in.
		PersistentData.achievements.GetAchievement(0).comp = 1;
		Tap("UI/homeScreen/tabs/homeTab/googlePlayButton");
		Tap("UI/popup/googlePlaySignInButton");
		Assert.True(SocialGamingManager.system.IsAuthenticated());
		Assert.Contains(((AchievementId)0).ToString(), PlayGameServices.unlockedAchievements);
		// One completed while signed in (five +5 boosts) is reported at once.
		for (int i = 0; i < 5; i++)
			HudTab.onPlus5Activated();
		StandIn.Frames(2);
		Assert.Contains(AchievementId.rts_ach_boostup.ToString(), PlayGameServices.unlockedAchievements);

		Tap("UI/homeScreen/tabs/homeTab/googlePlayButton");
		Tap("UI/popup/googlePlayLeaderboardsButton");
		Assert.Equal(Leaderboards.id, PlayGameServices.lastLeaderboardShown);

		Tap("UI/homeScreen/tabs/homeTab/googlePlayButton");
		Tap("UI/popup/googlePlayAchievementsButton");
		Assert.True(PlayGameServices.achievementsShown);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void AFailedSignInShowsItsErrorOnTheNextPopup()
	{
		Boot();
		PlayGameServices.authenticationError = "network down";
		ToHome();
		Tap("UI/homeScreen/tabs/homeTab/googlePlayButton");
		Tap("UI/popup/googlePlaySignInButton");
		Assert.False(SocialGamingManager.system.IsAuthenticated());

		Tap("UI/homeScreen/tabs/homeTab/googlePlayButton");
		// The next popup carries the stored sign-in error as its text and hides the sign-in
		// button.
		Assert.Equal("network down", Popup.instance.mainText.text);
		Assert.False(Popup.instance.googlePlaySignInButton.gameObject.activeSelf);
	}

	[Fact]
	public void RateThisAppAfterTheThirdMissionSetPaysSpannersOncePerVersion()
	{
		Boot();
		int spanners = Currency.instance.spanners;

		// The review is set to open the market, the case in which the prompt pays its reward.
		EtceteraAndroid.nextReviewOpensMarket = true;
		// Set 1 is too early for the prompt, so no review title is recorded.
		Missions.onGoToNextMissionSet(1);
		StandIn.Frames(3);
		Assert.Null(EtceteraAndroid.lastReviewTitle);

		Missions.onGoToNextMissionSet(2);
		StandIn.Frames(3);
		Assert.NotNull(EtceteraAndroid.lastReviewTitle);
		// Set 2 pays 3 spanners and records the app version, which marks the prompt as done for
		// this version.
		Assert.Equal(spanners + 3, Currency.instance.spanners);
		Assert.Equal(AndroidUtils.version, PersistentData.misc.rateThisAppVersion);

		EtceteraAndroid.lastReviewTitle = null;
		// Set 5 does not prompt again, since the stored version equals the current one.
		Missions.onGoToNextMissionSet(5);
		StandIn.Frames(3);
		Assert.Null(EtceteraAndroid.lastReviewTitle);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void ThePlayGamesPlayersPictureIsFetchedForTheirScoreEntryAndShownOnMates()
	{
		Boot();
		// Signing in directly gives the player a Play Games id whose picture Mates can ask for.
		PlayGameServices.authenticate();
		StandIn.Frames(5);

		// Mates rebuilds the score table; the player's own entry asks for its picture, which repaints Mates once cached.
		ChangeScreen(UI.instance.matesScreen);
		ProfilePictureCache.CachedPicture picture = ProfilePictureCache.instance.FindCachedPicture(PlayGameServices.playerId);
		Assert.NotNull(picture);
		// Exactly one visible entry is expected, the player's own, and its picture must use the
		// cached texture.
		MateScore me = Scene.Path("UI/matesScreen/tabs/matesTab/mateList").GetComponentsInChildren<MateScore>().Single(m => m.visible);
		Assert.Same(picture.texture, me.pic.meshRenderer.material.mainTexture);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void ManagersChooseTheAndroidBackEndsOrTheDummiesWhenDisabled()
	{
		Boot();
		Assert.IsType<AndroidFAA>(FAAManager.system);
		Assert.IsType<AndroidSocialGaming>(SocialGamingManager.system);
		Assert.IsType<AndroidFB>(FBManager.system);
		Assert.IsType<AndroidCB>(CBManager.system);
		Assert.IsType<AndroidTW>(TWManager.system);
		Assert.IsType<AndroidVGL>(VGLManager.system);
		Assert.True(FacebookAndroid.initialised);

		// The callback runs after the managers woke and before their Start, so the disabled flags
		// are already set when each manager picks its back end.
		Boot(() =>
		{
			FAAManager.instance.android.disabled = true;
			SocialGamingManager.instance.android.disabled = true;
			FBManager.instance.android.disabled = true;
			CBManager.instance.android_google.disabled = true;
			TWManager.instance.android.disabled = true;
			VGLManager.instance.android.disabled = true;
		});
		Assert.IsType<DummyFAA>(FAAManager.system);
		Assert.IsType<DummySocialGaming>(SocialGamingManager.system);
		Assert.IsType<DummyFB>(FBManager.system);
		Assert.IsType<DummyCB>(CBManager.system);
		Assert.IsType<DummyTW>(TWManager.system);
		Assert.IsType<DummyVGL>(VGLManager.system);
		// Falling back must not make the dummies or the managers throw.
		Assert.DoesNotContain(StandIn.exceptions, e => e.ToString().Contains("Dummy") || e.ToString().Contains("Manager."));
	}

	static void ChangeScreen(UIScreen to)
	{
		UI.instance.Forward(to);
		// Sixty frames let the screen change finish and any ad check triggered by it run before
		// the test looks.
		StandIn.Frames(60);
	}

	[Fact]
	public void TheHomeAdShowsOnceCachedThenWaitsTheMinimumGap()
	{
		// Three games lift the ad embargo; the test below shows that two do not.
		Boot(() => PersistentData.lifetime.games = 3);
		StandIn.Frames(200);  // the cache loop asks every 5 s
		Assert.Equal("Main", ChartboostAndroid.lastShownLocation);

		// Clearing the location makes any later show visible; a second visit home comes inside the
		// minimum gap, so neither a network ad nor a house ad appears.
		ChartboostAndroid.lastShownLocation = null;
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.Null(ChartboostAndroid.lastShownLocation);
		Assert.False(HouseAds.instance.gfx.activeSelf);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void ResultsAdsFollowTheConfiguredFrequency()
	{
		Boot(() => PersistentData.lifetime.games = 3);
		StandIn.Frames(200);
		// With no minimum gap left, only the configured frequency decides whether a results visit
		// shows an ad.
		typeof(Ads).GetField("_adMinSecs", Any).SetValue(Ads.instance, 0);
		ChartboostAndroid.lastShownLocation = null;
		ChangeScreen(UI.instance.meScreen);
		for (int i = 0; i < 2; i++)
		{
			ChangeScreen(UI.instance.scoreScreen);
			ChangeScreen(UI.instance.meScreen);
		}
		// Two visits to the score screen showed nothing; the third shows the Main ad.
		Assert.Null(ChartboostAndroid.lastShownLocation);
		ChangeScreen(UI.instance.scoreScreen);
		Assert.Equal("Main", ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void AHomeAdThatCannotShowYetIsNotCountedAsShown()
	{
		// A launch starts the Chartboost system's first answers of "not cached" afresh, as a new process does.
		Boot(() => { PersistentData.lifetime.games = 3; typeof(CommonCB).GetField("firsttime", Any).SetValue(null, 10); });
		StandIn.Frames(200);
		// The music stays unmuted and the count stays 0, so an ad that could not show yet was
		// neither played nor counted.
		Assert.False(MusicController.instance.GetComponent<AudioSource>().mute);
		Assert.Equal(0, typeof(Ads).GetField("_numAdsShown", Any).GetValue(Ads.instance));
	}

	[Fact]
	public void AFailedCacheOnHomeShowsNothingAndTheNextCachedAdShows()
	{
		// With no ads to cache, the home visit shows nothing, and the music stays unmuted; once
		// ads return, the next cache round shows one.
		Boot(() => { PersistentData.lifetime.games = 3; ChartboostAndroid.noAds = true; });
		StandIn.Frames(200);
		Assert.False(MusicController.instance.GetComponent<AudioSource>().mute);
		ChartboostAndroid.noAds = false;
		StandIn.Frames(200);
		Assert.Equal("Main", ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void AFuseboxxHomeAdShowsOnceLoadedAndEachShowLoadsTheNext()
	{
		Boot(() => FuseSDK.noAds = true);
		// Switched after boot so the home ad comes from Fuseboxx instead of the default source;
		// games is also set after boot here.
		typeof(Ads).GetField("_adOnHome", Any).SetValue(Ads.instance, Ads.AdType.Fuseboxx);
		PersistentData.lifetime.games = 3;
		StandIn.Frames(200);  // a failed request shows nothing
		Assert.False(MusicController.instance.GetComponent<AudioSource>().mute);
		FuseSDK.noAds = false;
		StandIn.Frames(200);
		Assert.Equal("placeholder-fuse-zone", FuseSDK.lastShownZone);

		// Once the gap is over, the next visit home shows a newly loaded ad.
		typeof(Ads).GetField("_adMinSecs", Any).SetValue(Ads.instance, 0);
		FuseSDK.lastShownZone = null;
		// Two hundred frames leave time for the next ad to load after the first show.
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.Equal("placeholder-fuse-zone", FuseSDK.lastShownZone);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void MoreAppsFromTheChartboostPanelReportsItsClose()
	{
		Boot();
		Assert.True(StandIn.RunUntil(() => Common.Support.ControlPanel.instance != null, 100));
		// Opens the debug menu and presses the Chartboost panel's buttons by label, then reads the
		// panel's status label.
		Program.Command("menu", "");
		Program.Command("gui", "CBControlPanel");
		Program.Command("gui", "Cache More Apps");
		Program.Command("gui", "Show More Apps");
		StandIn.Frames(2);
		Assert.Contains("More apps: Finished (Close)", StandIn.GuiLabels);
		Assert.Null(ChartboostAndroidManager.didFinishMoreAppsEvent);
	}

	[Fact]
	public void BeforeTheEmbargoNoNetworkAdShows()
	{
		Boot(() => PersistentData.lifetime.games = 2);
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.Null(ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void AHouseAdShowsWhenNoNetworkAdIsCachedAndCloses()
	{
		// With the Chartboost back end disabled no network ad can be cached, so the house ad fills
		// the slot.
		Boot(() => { PersistentData.lifetime.games = 3; CBManager.instance.android_google.disabled = true; });
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.True(HouseAds.instance.gfx.activeSelf);
		// The house ad pauses the game while open, and closing it restores the time scale to 1.
		Assert.Equal(0f, Time.timeScale);

		Tap("UI/houseAds/gfx/closeButton");
		Assert.False(HouseAds.instance.gfx.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void RemovedAdsNeverShow()
	{
		Boot(() => { PersistentData.lifetime.games = 3; PersistentData.misc.adsEnabled = false; });
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		// With ads removed, nothing is even cached for Main.
		Assert.False(ChartboostAndroid.hasCachedInterstitial("Main"));
		Assert.Null(ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void AnalyticsEventsReachFlurryWithTheirParameters()
	{
		Boot();
		// The boot event is the first one logged, and the user id is the device's unique
		// identifier.
		Assert.Equal("BOOTED_UP", FlurryAndroid.loggedEvents.FirstOrDefault());
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, FlurryAndroid.userId);

		Analytics.instance.CarPurchased(PlayerCarId.Shuttle, 500);
		Assert.Equal("CAR_PURCHASED", FlurryAndroid.loggedEvents.Last());
		Assert.Equal("Shuttle", FlurryAndroid.lastEventParameters["Id"]);
		// Parameters arrive as strings: the car id by name and the price as its decimal text.
		Assert.Equal("500", FlurryAndroid.lastEventParameters["Nuts"]);
		Assert.Equal(AndroidUtils.version, FlurryAndroid.lastEventParameters["Version"]);
	}

	[Fact]
	public void TheGarageInfoPopupOpensItsVideoAndCloses()
	{
		Boot();
		string viewed = null;
		// The handler records the link the popup reports as viewed.
		InfoPopup.onViewedVideo += url => viewed = url;
		InfoPopup popup = InfoPopup.instance;
		Assert.False(popup.CanShow("Camaro"));  // no picture of it

		// The garage's video button for the highlighted car.
		StandIn.RunUntil(() => UI.instance.currentScreen != null, 300);
		UI.instance.Forward(UI.instance.meScreen);
		StandIn.Frames(30);
		// Picks a car in the garage list so the video button acts on it.
		Tap("UI/meScreen/tabs/garageTab/list/scrollingCarButtonsRoot/2 CarKind.Kombi (15)/Button");
		Tap("UI/meScreen/tabs/garageTab/videoButton");
		Assert.True(popup.gfx.activeSelf);
		// The open popup pauses the game; closing it sets the time scale back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("web view: https://example.com/watch/kombi", Tap("UI/infoPopupPrefab(Clone)/gfx/watchButton"));
		Assert.Equal("https://example.com/watch/kombi", viewed);
		// Watching also raises onViewedVideo with the same link and logs VIDEO_LINK_WATCHED.
		Assert.Equal("VIDEO_LINK_WATCHED", FlurryAndroid.loggedEvents.Last());
		Tap("UI/infoPopupPrefab(Clone)/gfx/closeButton");
		Assert.False(popup.gfx.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(StandIn.exceptions);
	}

	[Fact]
	public void SettingsLinksOpenTheWebViewAndToggleAudio()
	{
		Boot();
		ChangeScreen(UI.instance.settingsScreen);
		const string Tab = "UI/settingsScreen/tabs/settingsTab/";
		Assert.Contains("web view: https://example.com/privacy", Tap(Tab + "privacyPolicyButton"));
		Assert.Contains("web view: https://example.com/support", Tap(Tab + "supportButton"));
		Assert.Contains("web view: https://example.com/credits", Tap(Tab + "creditsButton"));

		bool music = Settings.instance.musicOn;
		// The music button's child is named after the current state, so tapping that child flips
		// it.
		Tap(Tab + "musicButton/" + (music ? "on" : "off"));
		Assert.Equal(!music, Settings.instance.musicOn);
		Assert.Empty(StandIn.exceptions);
	}
}
