using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Text = Toolbox.Text;

/// <summary>
/// The economy: the garage, the Pitstop's Boosts, Bank and Free tabs, the store's purchases and
/// restore, promo codes, mystery boxes, the sale, the affordable-boosts badge and the new-content button. The
/// store stand-in lists the shop's products (Store.ListShopProducts) and is paid only where a test says so.
/// </summary>
public class EconomyTests
{
	/// <summary>A fresh start; owned: the store products the player's account has bought before.</summary>
	static string Boot(params string[] owned)
	{
		// The second argument seeds the store account with one purchase per sku, whose order and
		// token are built from the sku (e.g. order.iap.nuts.1); the returned folder lets a test
		// restart on the same save.
		string folder = Launch.Start(null, () => GoogleIAB.purchases.AddRange(owned.Select(sku => new GooglePurchase { productId = sku, orderId = "order." + sku, purchaseToken = "token." + sku })));
		StandIn.Frames(5);
		// Five frames let the store's product list load; without them a purchase test would have
		// no products to buy.
		Assert.Equal(ShopIAPCacheState.ProductsAvailable, ShopIAP.instance.cacheState);
		return folder;
	}

	static void Tap(string path)
	{
		string shown = Program.Command("tap", path);
		// The command's answer becomes the assert message, so a failure shows where the tap went.
		Assert.False(shown.StartsWith("no object") || shown.StartsWith("not on view"), shown);
	}

	/// <summary>Taps a list's button, swiping the list towards it until it is on view.</summary>
	static void Tap(Component button)
	{
		// Up to 8 swipes are made: a button below the screen (y < 0) swipes the list up, otherwise
		// down; if the button is still off view, the path tap below fails.
		for (int i = 0; i < 8 && !Scene.OnView(button.gameObject); i++)
			Program.Command("swipe", Scene.ScreenPoint(button.gameObject).y < 0 ? "up" : "down");
		Tap(Scene.Name(button.gameObject));
	}

	static void Go(UIScreen screen, UI.Id tab)
	{
		UI.instance.Forward(screen, tab);
		// Sixty frames let the screen change finish before the open tab is checked.
		StandIn.Frames(60);
		Assert.Equal(tab, screen.tabGroup.currentTab.id);
	}

	/// <summary>The save as written: what a restart would load.</summary>
	static PersistentDataRoot Saved()
	{
		// Two frames give the game time to write its save before it is loaded back.
		StandIn.Frames(2);
		Assert.Equal(PersistentDataLoadResult.Success, PersistentData.instance.Load());
		return PersistentData.instance.root;
	}

	static void Clean()
	{
		// Comparing against an empty string puts the first exception's text into the failure
		// message.
		Assert.Equal("", string.Join("\n", StandIn.exceptions.Take(1).Select(e => e.ToString())));
	}

	static T Row<T>(Func<T, bool> which) where T : Component
	{
		// First throws when no object has a matching component.
		return StandIn.AllGameObjects.Select(o => o.GetComponent<T>()).First(c => c != null && which(c));
	}

	// ---- Garage (Me > Garage)

	static GarageTab Garage(bool drivers)
	{
		Go(UI.instance.meScreen, UI.Id.Garage);
		GarageTab tab = Row<GarageTab>(t => true);
		if (drivers)
		{
			// The garage opens on cars; the driver mode button switches its list to drivers.
			Tap("UI/meScreen/tabs/garageTab/driverModeButton");
			StandIn.Frames(60);
		}
		return tab;
	}

	static void Highlight(GarageTab tab, string itemId)
	{
		// The item is looked for in the driver list first and in the car list otherwise; each
		// element groups the variations of one kind, and the element's button previews the first
		// of them.
		GarageScrollingList list = tab.driverScrollingList.elements.Any(e => e.items.Any(i => i.id == itemId)) ? tab.driverScrollingList : tab.carScrollingList;
		GarageScrollingElement element = list.elements.First(e => e.items.Any(i => i.id == itemId));
		Tap(element.GetComponentInChildren<Button>());
		// Another variation of the kind is previewed by its button.
		int variation = element.items.FindIndex(i => i.id == itemId);
		if (variation > 0)
			Tap("UI/meScreen/tabs/garageTab/variationSelector/buttons" + variation);
		Assert.Equal(itemId, list.highlighted.previewedItem.id);
	}

	[Fact]
	public void GarageEquipsAnOwnedDriverAndAfterARestartAnOwnedPromoOne()
	{
		string folder = Boot();
		global::Garage.instance.SetDriverOwned(PlayerCarDriverId.BoB);
		global::Garage.instance.SetDriverOwned(PlayerCarDriverId.Knight);
		GarageTab tab = Garage(true);

		Highlight(tab, "BoB");
		Tap("UI/meScreen/tabs/garageTab/mainButton");
		Assert.Equal(PlayerCarDriverId.BoB, Saved().garage.selectedDriver);

		// The list is built on the save that the restart loaded, so the owned promo helmet is in it.
		Launch.Start(folder);
		StandIn.Frames(5);
		Highlight(Garage(true), "Knight");
		Tap("UI/meScreen/tabs/garageTab/mainButton");
		Assert.Equal(PlayerCarDriverId.Knight, Saved().garage.selectedDriver);
		Clean();
	}

	[Fact]
	public void BuyingACarForNutsPaysItsPriceOwnsEquipsAndGivesItsBonus()
	{
		Boot();
		// 6000 nuts cover the car's 2500 price, and the purchase also sets the save's multiplier
		// to 2.
		PersistentData.currency.nuts = 6000;
		GarageTab tab = Garage(false);

		Highlight(tab, "AygoBlueStripes");
		Tap("UI/meScreen/tabs/garageTab/mainButton");

		PersistentDataRoot save = Saved();
		Assert.Equal(6000 - 2500, save.currency.nuts);
		Assert.Equal(2, save.progress.multiplier);
		Assert.Contains(PlayerCarId.AygoBlueStripes, save.garage.ownedCars);
		Assert.Equal(PlayerCarId.AygoBlueStripes, save.garage.selectedCar);
		Clean();
	}

	[Fact]
	public void ShortOfNutsTheCarIsBoughtThroughTheSmallestCoveringPack()
	{
		Boot();
		GoogleIAB.purchasesSucceed = true;
		// 100 nuts fall short of the Kombi's price, so the game offers the smallest nut pack that
		// covers it: 5000 nuts for £0.99.
		PersistentData.currency.nuts = 100;
		GarageTab tab = Garage(false);

		Highlight(tab, "Kombi");
		Tap("UI/meScreen/tabs/garageTab/mainButton");
		Assert.Equal(Text.Get("not_enough_nuts"), Popup.instance.titleText.text);
		Assert.Equal(Text.Get("get_now_for", 5000, "£0.99"), Popup.instance.miscText1.text);
		Tap("UI/popup/okButton");
		Tap("UI/popup/okButton");

		PersistentDataRoot save = Saved();
		Assert.Equal("iap.nuts.1", GoogleIAB.lastPurchaseSku);
		// 100 + 5000 from the pack - 3000 for the car leaves 2100.
		Assert.Equal(100 + 5000 - 3000, save.currency.nuts);
		Assert.Equal(PlayerCarId.Kombi, save.garage.selectedCar);
		Clean();
	}

	[Fact]
	public void AnIAPOnlyCarIsBoughtThroughTheStore()
	{
		Boot();
		// The car has no nut price, so the main button goes straight to its store product.
		GoogleIAB.purchasesSucceed = true;
		GarageTab tab = Garage(false);

		Highlight(tab, "StigRolls");
		Tap("UI/meScreen/tabs/garageTab/mainButton");
		Tap("UI/popup/okButton");

		PersistentDataRoot save = Saved();
		Assert.Equal("rts.iap.car.stigrolls", GoogleIAB.lastPurchaseSku);
		Assert.Equal(PlayerCarId.StigRolls, save.garage.selectedCar);
		// The store car also brings a multiplier of 2 and 10 spanners.
		Assert.Equal(2, save.progress.multiplier);
		Assert.Equal(10, save.currency.spanners);
		Clean();
	}

	// ---- Pitstop > Boosts

	static void Buy(string item)
	{
		Go(UI.instance.pitstopScreen, UI.Id.Boosts);
		BoostsTabItem row = Row<BoostsTabItem>(r => r.shopDataItem != null && r.shopDataItem.id == item);
		// A row must be opened by its closed button before its buy button can be tapped; both taps
		// swipe the list when needed.
		Tap(row.buttonClosed);
		Assert.True(row.isOpen);
		Tap(row.buyButton);
	}

	[Fact]
	public void ASingleUseBoostIsBoughtForNuts()
	{
		Boot();
		// The shield costs 500, which leaves 100 of the 600.
		PersistentData.currency.nuts = 600;

		Buy("IndestructableCar");

		PersistentDataRoot save = Saved();
		Assert.Equal(1, save.boosts.indestructibleCar);
		Assert.Equal(100, save.currency.nuts);
		Clean();
	}

	[Fact]
	public void APowerupIsUpgradedOneLevelForItsCost()
	{
		Boot();
		PersistentData.currency.nuts = 600;

		// The last row of the list, reached by swiping it.
		Buy("MegaNut");

		PersistentDataRoot save = Saved();
		Assert.Equal(1, save.boosts.megaNut);
		Assert.Equal(100, save.currency.nuts);
		Clean();
	}

	[Fact]
	public void TheNutDoublerIsBoughtThroughTheStore()
	{
		Boot();
		// The store is set to pay, so the popup's OK completes the purchase.
		GoogleIAB.purchasesSucceed = true;

		Buy("NutDoubler");
		Tap("UI/popup/okButton");

		Assert.Equal(1, Saved().boosts.nutDoubler);
		Clean();
	}

	[Fact]
	public void AMysteryBoxBoughtIsOpenedForItsPrize()
	{
		Boot();
		PersistentData.currency.nuts = 1000;
		ConfigData_MysteryBox_Prize prize = null;
		// The prize is captured through the event, so the test can tell which save field it went
		// to.
		MysteryBoxReward.onGiveReward += p => prize = p;

		Buy("MysteryBox");
		Assert.False(MysteryBoxReward.instance.hidden);
		Tap("UI/mysteryBoxReward/touchBox");
		StandIn.Frames(40);
		// Two taps 40 frames apart are needed before the prize is given and the reward screen is
		// hidden.
		Tap("UI/mysteryBoxReward/touchBox");

		Assert.NotNull(prize);
		PersistentDataRoot save = Saved();
		// The box costs all 1000 nuts, so for a nut prize the nuts left equal the prize's
		// quantity; other prizes are checked against spanners, shields or the +5 multiplier boost,
		// which this fresh save is expected to hold none of.
		int got = prize.type == MysteryBoxPrizeType.Nut ? save.currency.nuts : prize.type == MysteryBoxPrizeType.Spanner ? save.currency.spanners
			: prize.type == MysteryBoxPrizeType.Shield ? save.boosts.indestructibleCar : save.boosts.multiplierPlus5;
		Assert.Equal(prize.quantity, got);
		Assert.True(MysteryBoxReward.instance.hidden);
		Clean();
	}

	// ---- Pitstop > Bank

	static void Bank(string item)
	{
		Go(UI.instance.pitstopScreen, UI.Id.Bank);
		// The overlay marks the pack, and its parent is the button that is tapped.
		Tap(Row<BankButtonOverlay>(o => o.shopDataItem != null && o.shopDataItem.id == item).transform.parent);
	}

	[Fact]
	public void BankPacksAddTheirSaleAdjustedQuantityAndRemoveAdsTurnsAdsOff()
	{
		Boot();
		GoogleIAB.purchasesSucceed = true;
		// The sale must be on, because the quantities asserted below are the sale-raised amounts.
		Assert.True(Sale.instance.isSaleOn);

		Bank("Spanners3");
		Tap("UI/popup/okButton");
		Bank("Nuts2");
		Tap("UI/popup/okButton");
		Bank("RemoveAds");
		Tap("UI/popup/okButton");

		PersistentDataRoot save = Saved();
		Assert.Equal(120, save.currency.spanners);
		Assert.Equal(12000, save.currency.nuts);
		Assert.False(save.misc.adsEnabled);
		// Once Remove Ads is bought, its bank button is locked.
		Assert.True(Row<BankButtonOverlay>(o => o.shopDataItem != null && o.shopDataItem.id == "RemoveAds").transform.parent.GetComponent<Button>().isLocked);
		// The sale timer counts the hours left in full (hh:mm:ss).
		Assert.StartsWith(Text.Get("sale_ends_in", (int)Sale.instance.timeRemaining.TotalHours + ":"), Row<BankTab>(t => true).spannersSaleText.text);
		Clean();
	}

	[Fact]
	public void UnpaidStoreGrantsNothing()
	{
		Boot();

		Bank("Nuts1");
		Tap("UI/popup/okButton");
		Bank("RemoveAds");
		Tap("UI/popup/okButton");

		// Both requests reached the store, and the last sku shows the Remove Ads request did.
		Assert.Equal("rts.iap.special.removeads", GoogleIAB.lastPurchaseSku);
		Assert.Equal(0, PersistentData.currency.nuts);
		Assert.True(PersistentData.misc.adsEnabled);
		Assert.Equal(Text.Get("purchase_failure"), Popup.instance.mainText.text);
		Clean();
	}

	[Fact]
	public void NotEnoughPopupOffersTheSmallestPackThatCoversTheCost()
	{
		Boot();
		bool? result = null;

		// For 11 spanners the smallest covering pack holds 25; the sale raises it to 25 × 1.5 =
		// 37.5, which is shown as 37.
		IAPHelper.NotEnoughCurrencyCTAPopup(CurrencyType.Spanners, 11, r => result = r);
		StandIn.Frames(30);
		// The sale raises the pack's 25 spanners by half.
		Assert.Equal(Text.Get("get_now_for", 37, "£1.99"), Popup.instance.miscText1.text);
		Tap("UI/popup/backButton");
		// Leaving by back answers the callback with false.
		Assert.False(result);

		result = null;
		// For 40001 nuts, the test expects the popup to appear without its main text, and OK still
		// to answer false.
		IAPHelper.NotEnoughCurrencyCTAPopup(CurrencyType.Nuts, 40001, r => result = r);
		StandIn.Frames(30);
		Assert.False(Popup.instance.mainText.visible);
		Tap("UI/popup/okButton");
		Assert.False(result);
		Clean();
	}

	// ---- Restore, promo codes

	[Fact]
	public void PurchasesOwnedAtTheStoreAreRestoredAtStart()
	{
		// Four owned products are restored: a car, the doubler, Remove Ads and a nut pack.
		Boot("rts.iap.car.stigrolls", "rts.iap.special.stigsdoubler", "rts.iap.special.removeads", "iap.nuts.1");

		PersistentDataRoot save = Saved();
		Assert.Contains(PlayerCarId.StigRolls, save.garage.ownedCars);
		Assert.Equal(1, save.boosts.nutDoubler);
		Assert.False(save.misc.adsEnabled);
		// Restoring the nut pack adds no nuts.
		Assert.Equal(0, save.currency.nuts);
		// Packs are used up; what is bought for good stays with the player's account.
		Assert.Equal(new[] { "iap.nuts.1" }, GoogleIAB.consumedProducts);
		Clean();
	}

	static string EnterCode(string code)
	{
		EtceteraAndroid.nextPromptText = code;
		EtceteraAndroid.lastAlertMessage = null;
		Tap("UI/settingsScreen/tabs/settingsTab/promoCodeButton");
		return EtceteraAndroid.lastAlertMessage;
	}

	[Fact]
	public void PromoCodesFromSettingsGiveTheirRewardsOnceAndAnswerBadCodes()
	{
		Boot();
		Go(UI.instance.settingsScreen, UI.Id.Settings);

		// Codes are matched regardless of case and stored in lower case: Welcome is recorded as
		// welcome, so entering welcome later is refused as already used.
		Assert.Contains(Text.Get("you_received"), EnterCode("Welcome"));
		PersistentDataRoot save = Saved();
		Assert.Contains(PlayerCarDriverId.Knight, save.garage.ownedDrivers);
		Assert.Equal(500, save.currency.nuts);
		Assert.Equal("welcome", save.lifetime.promoCodesUsed);

		Assert.Equal(Text.Get("already_used_code"), EnterCode("welcome"));
		Assert.Equal(Text.Get("promo_code_expired"), EnterCode("summer2015"));
		Assert.Equal(Text.Get("promo_code_not_yet"), EnterCode("future"));
		Assert.Equal(Text.Get("unknown_code"), EnterCode("nope"));
		// The refused codes leave the 500 nuts from Welcome untouched.
		Assert.Equal(500, PersistentData.currency.nuts);
		Clean();
	}

	[Fact]
	public void AfterAReloadABoostIsBoughtOnceAndAPromoCodePaysOnce()
	{
		Boot();
		// The Boosts tab, the Settings tab and a code prompt are each used once before the reload,
		// so their old objects exist when the reload happens.
		Go(UI.instance.pitstopScreen, UI.Id.Boosts);
		Go(UI.instance.settingsScreen, UI.Id.Settings);
		EnterCode("nope");
		Launch.Reload();

		// One boost for its price, and the code's reward: the old tabs and text entry no longer answer too.
		PersistentData.currency.nuts = 1000;
		Buy("IndestructableCar");
		Assert.Equal(1, Saved().boosts.indestructibleCar);
		// 500 left of 1000 means the 500 shield was paid for once.
		Assert.Equal(500, PersistentData.currency.nuts);
		Go(UI.instance.settingsScreen, UI.Id.Settings);
		Assert.Contains(Text.Get("you_received"), EnterCode("welcome"));
		Clean();
	}

	// ---- Free tab, badges, new content

	static void ReshowHome()
	{
		// Going back from Settings shows the home screen anew, after the currency and flags were
		// changed above.
		Go(UI.instance.settingsScreen, UI.Id.Settings);
		Program.Command("back", "");
		Assert.Same(UI.instance.homeScreen, UI.instance.currentScreen);
	}

	[Fact]
	public void AFreeSocialOfferPaysOnceOpensItsPageAndLeavesTheListAndTheDailyVideoPaysSpannersOnce()
	{
		Boot();
		Go(UI.instance.pitstopScreen, UI.Id.Free);
		// The Twitter offer pays 250 nuts when tapped.
		FreeStuffBox box = Row<FreeStuffBox>(b => b.item != null && b.item.id == FreeStuffId.RaceTheStigTwitter);

		Tap(box.button);

		Assert.Equal(250, Saved().currency.nuts);
		Assert.Contains(box.item.url, StandIn.openedUrls);
		Assert.False(box.gameObject.activeSelf);

		// A second video that day pays nuts instead.
		FreeStuffBox video = Row<FreeStuffBox>(b => b.item != null && b.item.id == FreeStuffId.Video);
		Tap(video.button);
		// The game resumes after the full-screen video, and the row shows what the next video pays.
		Assert.Equal("x" + video.item.nuts, video.reward.text);
		Tap(video.button);
		// The first video paid spanners and the second paid the nuts shown on the row.
		Assert.Equal(video.item.spanners, Saved().currency.spanners);
		Assert.Equal(250 + video.item.nuts, PersistentData.currency.nuts);
		Clean();
	}

	[Fact]
	public void PitstopBadgeCountsTheAffordableBoosts()
	{
		Boot();
		// The tutorial is marked done and 600 nuts are set, enough for the 500-nut items that are
		// counted.
		PersistentData.lifetime.completedTutorial = true;
		PersistentData.currency.nuts = 600;

		ReshowHome();

		NavButtonAlert alert = Scene.Path("UI/homeScreen/nav/pitstop/alert").GetComponent<NavButtonAlert>();
		Assert.True(alert.gameObject.activeSelf);
		// The shield (500) and level 1 of each of the four powerups (500).
		Assert.Equal("5", alert.label.text);
		Clean();
	}

	[Fact]
	public void NewGarageItemsShowTheHomeButtonThatOpensTheGarage()
	{
		Boot();
		PersistentData.lifetime.completedTutorial = true;
		// Kombi is removed from the seen items so it counts as new; after the tap, the garage is
		// open and the save marks Kombi as seen again.
		NewContent.instance.CanShowAlert();
		PersistentData.garage.seenItems.Remove("Kombi");

		ReshowHome();
		Tap("UI/homeScreen/tabs/homeTab/goToNewContentButton");

		Assert.Equal(UI.Id.Garage, UI.instance.meScreen.tabGroup.currentTab.id);
		Assert.Contains("Kombi", Saved().garage.seenItems);
		Clean();
	}
}
