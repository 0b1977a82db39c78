using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The social, ads and analytics jobs (F1-F6, G1-G6): bragging, the Facebook login reward, Google Play,
/// rate this app, profile pictures, back-end choice, interstitial and house ads, remove ads, analytics,
/// the garage's info popup and the settings' links and audio toggles.
/// </summary>
public class SocialAdsTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>The SDK stand-ins keep their sessions in statics: each test starts signed out with nothing cached.</summary>
	static void ResetPlugins()
	{
		SetStatic(typeof(PlayGameServices), "_signedIn", false);
		PlayGameServices.authenticationError = null;
		PlayGameServices.achievementsShown = false;
		PlayGameServices.lastLeaderboardShown = null;
		PlayGameServices.unlockedAchievements.Clear();
		SetStatic(typeof(FacebookAndroid), "_sessionOpen", false);
		((List<string>)typeof(FacebookAndroid).GetField("_permissions", Any).GetValue(null)).Clear();
		FacebookAndroid.loginError = FacebookAndroid.postError = null;
		FacebookAndroid.lastDialog = null;
		((List<string>)typeof(ChartboostAndroid).GetField("_cachedInterstitials", Any).GetValue(null)).Clear();
		ChartboostAndroid.lastShownLocation = null;
		FlurryAndroid.loggedEvents.Clear();
		EtceteraAndroid.lastWebViewUrl = EtceteraAndroid.lastReviewTitle = null;
		EtceteraAndroid.nextReviewOpensMarket = false;
	}

	static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, Any).SetValue(null, value);
	}

	/// <summary>Builds the scene with a fresh save; before runs after the objects woke and before their Start.</summary>
	static void Boot(Action before = null)
	{
		ResetPlugins();
		StandIn.throwExceptions = false;
		Scene.Build(Launch.NewFolder());
		if (before != null)
			before();
		Assert.True(StandIn.RunUntil(() => Main.isStartDone, 600));
		StandIn.Frames(5);
	}

	static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
	}

	/// <summary>A button's touch handler, as the engine calls it when the button is tapped.</summary>
	static void Press(object target, string handler, Button button)
	{
		target.GetType().GetMethod(handler, Any).Invoke(target, new object[] { button, null });
	}

	/// <summary>Exceptions raised since the mark (the boot of screens not yet laid out raises its own).</summary>
	static List<string> NewErrors(int mark)
	{
		return StandIn.exceptions.Skip(mark).Select(e => e.ToString()).ToList();
	}

	[Fact]
	public void F1_BraggingOnFacebookAndTwitterPaysTheShownRewardOnce()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		UI.instance.Forward(UI.instance.scoreScreen);
		StandIn.Frames(30);
		SocialBrag brag = SocialBrag.instance;
		brag.ShowRewards(true);
		int nuts = Currency.instance.nuts, spanners = Currency.instance.spanners;

		Press(brag, "OnFacebookButton", brag.facebookButton);
		StandIn.Frames(3);
		Assert.Equal("stream.publish", FacebookAndroid.lastDialog);
		Assert.Equal("https://example.com/game", FacebookAndroid.lastDialogParameters["link"]);
		Assert.True(brag.facebookButton.isLocked);
		Press(brag, "OnTwitterButton", brag.twitterButton);
		StandIn.Frames(5);
		Assert.Contains(CurrentGame.instance.points.ToString(), TwitterAndroid.lastStatusUpdate ?? "");

		// One button shows the nut reward, the other the spanner reward.
		Assert.Equal(nuts + 250, Currency.instance.nuts);
		Assert.Equal(spanners + 1, Currency.instance.spanners);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void F2_FacebookLoginFromMatesPaysItsRewardOnce()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		MateList mates = Scene.Path("UI/matesScreen/tabs/matesTab/mateList").GetComponent<MateList>();
		int spanners = Currency.instance.spanners;
		ChangeScreen(UI.instance.matesScreen);

		Press(mates, "OnFacebookButton", mates.facebookLoginButton);
		StandIn.Frames(5);
		Assert.True(FacebookPopup.instance.reward);
		Press(FacebookPopup.instance, "OnButton", FacebookPopup.instance.rewardButton);
		StandIn.Frames(10);

		Assert.True(FBManager.system.IsSessionValid());
		Assert.True(PersistentData.lifetime.hadFBLoginReward);
		Assert.Equal(spanners + 1000, Currency.instance.spanners);
		Assert.True(FacebookMe.instance.valid);
		Assert.Equal(FacebookAndroid.userName, FacebookMe.instance.meName);

		// A second login (already logged in) pays nothing.
		Press(mates, "OnFacebookButton", mates.facebookLoginButton);
		StandIn.Frames(5);
		Assert.False(FacebookPopup.instance.reward);
		Press(FacebookPopup.instance, "OnButton", FacebookPopup.instance.rewardButton);
		StandIn.Frames(10);
		Assert.Equal(spanners + 1000, Currency.instance.spanners);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void F3_GooglePlaySignInThenLeaderboardsAndAchievementsFromHome()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		HomeTab home = (HomeTab)UnityEngine.Object.FindObjectOfType(typeof(HomeTab));
		Popup popup = Popup.instance;

		// An achievement completed before signing in is reported once signed in.
		PersistentData.achievements.GetAchievement(0).comp = 1;
		Press(home, "OnGooglePlayButton", home.googlePlayButton);
		StandIn.Frames(3);
		Assert.True(popup.googlePlaySignInButton.gameObject.activeSelf);
		Press(popup, "OnButton", popup.googlePlaySignInButton);
		StandIn.Frames(10);
		Assert.True(SocialGamingManager.system.IsAuthenticated());
		Assert.Contains(((AchievementId)0).ToString(), PlayGameServices.unlockedAchievements);
		// One completed while signed in (five +5 boosts) is reported at once.
		for (int i = 0; i < 5; i++)
			HudTab.onPlus5Activated();
		StandIn.Frames(2);
		Assert.Contains(AchievementId.rts_ach_boostup.ToString(), PlayGameServices.unlockedAchievements);

		Press(home, "OnGooglePlayButton", home.googlePlayButton);
		StandIn.Frames(3);
		Assert.True(popup.googlePlayLeaderboardsButton.gameObject.activeSelf);
		Press(popup, "OnButton", popup.googlePlayLeaderboardsButton);
		StandIn.Frames(10);
		Assert.Equal(Leaderboards.id, PlayGameServices.lastLeaderboardShown);

		Press(home, "OnGooglePlayButton", home.googlePlayButton);
		StandIn.Frames(3);
		Press(popup, "OnButton", popup.googlePlayAchievementsButton);
		StandIn.Frames(10);
		Assert.True(PlayGameServices.achievementsShown);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void F3_AFailedSignInShowsItsErrorOnTheNextPopup()
	{
		Boot();
		PlayGameServices.authenticationError = "network down";
		HomeTab home = (HomeTab)UnityEngine.Object.FindObjectOfType(typeof(HomeTab));
		Press(home, "OnGooglePlayButton", home.googlePlayButton);
		StandIn.Frames(3);
		Press(Popup.instance, "OnButton", Popup.instance.googlePlaySignInButton);
		StandIn.Frames(10);
		Assert.False(SocialGamingManager.system.IsAuthenticated());

		Press(home, "OnGooglePlayButton", home.googlePlayButton);
		StandIn.Frames(3);
		Assert.Equal("network down", Popup.instance.mainText.text);
		Assert.False(Popup.instance.googlePlaySignInButton.gameObject.activeSelf);
	}

	[Fact]
	public void F4_RateThisAppAfterTheThirdMissionSetPaysSpannersOncePerVersion()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		int spanners = Currency.instance.spanners;

		EtceteraAndroid.nextReviewOpensMarket = true;
		Missions.onGoToNextMissionSet(1);
		StandIn.Frames(3);
		Assert.Null(EtceteraAndroid.lastReviewTitle);

		Missions.onGoToNextMissionSet(2);
		StandIn.Frames(3);
		Assert.NotNull(EtceteraAndroid.lastReviewTitle);
		Assert.Equal(spanners + 3, Currency.instance.spanners);
		Assert.Equal(AndroidUtils.version, PersistentData.misc.rateThisAppVersion);

		EtceteraAndroid.lastReviewTitle = null;
		Missions.onGoToNextMissionSet(5);
		StandIn.Frames(3);
		Assert.Null(EtceteraAndroid.lastReviewTitle);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void F5_ThePlayGamesPlayersPictureIsFetchedForTheirScoreEntryAndShownOnMates()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		PlayGameServices.authenticate();
		StandIn.Frames(5);

		// Mates rebuilds the score table; the player's own entry asks for its picture, which repaints Mates once cached.
		ChangeScreen(UI.instance.matesScreen);
		ProfilePictureCache.CachedPicture picture = ProfilePictureCache.instance.FindCachedPicture(PlayGameServices.playerId);
		Assert.NotNull(picture);
		MateScore me = Scene.Path("UI/matesScreen/tabs/matesTab/mateList").GetComponentsInChildren<MateScore>().Single(m => m.visible);
		Assert.Same(picture.texture, me.pic.meshRenderer.material.mainTexture);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void F6_ManagersChooseTheAndroidBackEndsOrTheDummiesWhenDisabled()
	{
		Boot();
		Assert.IsType<AndroidFAA>(FAAManager.system);
		Assert.IsType<AndroidSocialGaming>(SocialGamingManager.system);
		Assert.IsType<AndroidFB>(FBManager.system);
		Assert.IsType<AndroidCB>(CBManager.system);
		Assert.IsType<AndroidTW>(TWManager.system);
		Assert.IsType<AndroidVGL>(VGLManager.system);
		Assert.True(FacebookAndroid.initialised);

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
		Assert.DoesNotContain(StandIn.exceptions, e => e.ToString().Contains("Dummy") || e.ToString().Contains("Manager."));
	}

	static void ChangeScreen(UIScreen to)
	{
		UI.instance.Forward(to);
		StandIn.Frames(60);
	}

	[Fact]
	public void G1_TheHomeAdShowsOnceCachedThenWaitsTheMinimumGap()
	{
		Boot(() => PersistentData.lifetime.games = 3);
		int mark = StandIn.exceptions.Count;
		StandIn.Frames(200);  // the cache loop asks every 5 s
		Assert.Equal("Main", ChartboostAndroid.lastShownLocation);

		ChartboostAndroid.lastShownLocation = null;
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.Null(ChartboostAndroid.lastShownLocation);
		Assert.False(HouseAds.instance.gfx.activeSelf);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void G1_ResultsAdsFollowTheConfiguredFrequency()
	{
		Boot(() => PersistentData.lifetime.games = 3);
		StandIn.Frames(200);
		typeof(Ads).GetField("_adMinSecs", Any).SetValue(Ads.instance, 0);
		ChartboostAndroid.lastShownLocation = null;
		ChangeScreen(UI.instance.meScreen);
		for (int i = 0; i < 2; i++)
		{
			ChangeScreen(UI.instance.scoreScreen);
			ChangeScreen(UI.instance.meScreen);
		}
		Assert.Null(ChartboostAndroid.lastShownLocation);
		ChangeScreen(UI.instance.scoreScreen);
		Assert.Equal("Main", ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void G1_BeforeTheEmbargoNoNetworkAdShows()
	{
		Boot(() => PersistentData.lifetime.games = 2);
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.Null(ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void G2_AHouseAdShowsWhenNoNetworkAdIsCachedAndCloses()
	{
		Boot(() => { PersistentData.lifetime.games = 3; CBManager.instance.android_google.disabled = true; });
		int mark = StandIn.exceptions.Count;
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.True(HouseAds.instance.gfx.activeSelf);
		Assert.Equal(0f, Time.timeScale);

		Press(HouseAds.instance, "OnCloseButton", HouseAds.instance.closeButton);
		StandIn.Frames(30);
		Assert.False(HouseAds.instance.gfx.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void G3_RemovedAdsNeverShow()
	{
		Boot(() => { PersistentData.lifetime.games = 3; PersistentData.misc.adsEnabled = false; });
		StandIn.Frames(200);
		ChangeScreen(UI.instance.settingsScreen);
		ChangeScreen(UI.instance.homeScreen);
		Assert.False(ChartboostAndroid.hasCachedInterstitial("Main"));
		Assert.Null(ChartboostAndroid.lastShownLocation);
	}

	[Fact]
	public void G4_AnalyticsEventsReachFlurryWithTheirParameters()
	{
		Boot();
		Assert.Equal("BOOTED_UP", FlurryAndroid.loggedEvents.FirstOrDefault());
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, FlurryAndroid.userId);

		Analytics.instance.CarPurchased(PlayerCarId.Shuttle, 500);
		Assert.Equal("CAR_PURCHASED", FlurryAndroid.loggedEvents.Last());
		Assert.Equal("Shuttle", FlurryAndroid.lastEventParameters["Id"]);
		Assert.Equal("500", FlurryAndroid.lastEventParameters["Nuts"]);
		Assert.Equal(AndroidUtils.version, FlurryAndroid.lastEventParameters["Version"]);
	}

	[Fact]
	public void G5_TheGarageInfoPopupOpensItsVideoAndCloses()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		string viewed = null;
		InfoPopup.onViewedVideo += url => viewed = url;
		InfoPopup popup = InfoPopup.instance;
		Assert.False(popup.CanShow("Camaro"));  // no picture of it

		// The garage's video button for the highlighted car.
		StandIn.RunUntil(() => UI.instance.currentScreen != null, 300);
		UI.instance.Forward(UI.instance.meScreen);
		StandIn.Frames(30);
		Program.Command("tap", "UI/meScreen/tabs/garageTab/scrollingCarButtonsRoot/2 CarKind.Kombi (15)/Button");
		Program.Command("tap", "UI/meScreen/tabs/garageTab/videoButton");
		Assert.True(popup.gfx.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Press(popup, "OnButton", popup.watchButton);
		Assert.Equal("https://example.com/watch/kombi", EtceteraAndroid.lastWebViewUrl);
		Assert.Equal("https://example.com/watch/kombi", viewed);
		Assert.Equal("VIDEO_LINK_WATCHED", FlurryAndroid.loggedEvents.Last());
		Press(popup, "OnButton", popup.closeButton);
		StandIn.Frames(3);
		Assert.False(popup.gfx.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(NewErrors(mark));
	}

	[Fact]
	public void G6_SettingsLinksOpenTheWebViewAndToggleAudio()
	{
		Boot();
		int mark = StandIn.exceptions.Count;
		SettingsTab settings = SettingsTab.instance;
		Press(settings, "OnButton", settings.privacyPolicyButton);
		Assert.Equal("https://example.com/privacy", EtceteraAndroid.lastWebViewUrl);
		Press(settings, "OnButton", settings.supportButton);
		Assert.Equal("https://example.com/support", EtceteraAndroid.lastWebViewUrl);
		Press(settings, "OnButton", settings.creditsButton);
		Assert.Equal("https://example.com/credits", EtceteraAndroid.lastWebViewUrl);

		bool music = Settings.instance.musicOn;
		Press(settings.musicButton, "OnButton", settings.musicButton.on);
		Assert.Equal(!music, Settings.instance.musicOn);
		Assert.Empty(NewErrors(mark));
	}
}
