/*
 * Runs the settings tab: the music and sound toggles, links, social gaming, promo code and
 * purchase restore. Start wires every button and chooses by build which social row is kept:
 * GameCircle on Amazon builds, Google Play on the others. Refresh copies the audio flags from
 * Settings.instance back onto the toggles and sets which rows are visible. It runs on each Show
 * and after every toggle press. A restore goes through IAPHelper and returns to
 * OnRestorePurchases, which applies each restored product, saves, and refreshes.
 */
using UnityEngine;

public class SettingsTab : UITab
{
	public DualStateButton musicButton;
	public DualStateButton sfxButton;
	public Button privacyPolicyButton;
	public Button gameCenterButton;
	public Button gameCircleButton;
	public Button googlePlayButton;
	public Button promoCodeButton;
	public Button supportButton;
	public Button restoreButton;
	public Button creditsButton;
	public GameObject promoCodeGroup;
	public GameObject restorePurchasesGroup;
	
	private static SettingsTab _instance;
	public static SettingsTab instance
	{
		get { return _instance; }
	}
	
	public static System.Action onSocialGamingButton;
	public static System.Action onPromoCodeButton;
	
	protected override void Awake()
	{
		base.Awake();
		
		_instance = this;
	}

	protected override void Start()
	{
		base.Start();
			
		// The toggle's new state is written into Settings first, and Refresh then reads it back,
		// so the button and the stored flag cannot drift apart.
		musicButton.onPressed += () =>
		{
			Settings.instance.musicOn = musicButton.state;			
			Refresh();
		};
		
		sfxButton.onPressed += () =>
		{
			Settings.instance.sfxOn = sfxButton.state;			
			Refresh();
		};
			
		// All of these plain buttons share OnButton, which tells them apart by reference; a button
		// that is never subscribed here never reaches its branch.
		privacyPolicyButton.onTouchEnded += OnButton;
		promoCodeButton.onTouchEnded += OnButton;
		supportButton.onTouchEnded += OnButton;
		creditsButton.onTouchEnded += OnButton;
		restoreButton.onTouchEnded += OnButton;
		
		// The Game Center row is hidden by deactivating its parent object, not just the button.
		gameCenterButton.transform.parent.gameObject.SetActive(false);
		
		// On Amazon builds only the GameCircle button is wired and the Google Play row is hidden;
		// on other builds it is the other way round.
		if (AndroidUtils.isAmazonBuild)
		{
			gameCircleButton.onTouchEnded += OnButton;
		
			googlePlayButton.transform.parent.gameObject.SetActive(false);
		}
		
		else
		{
			googlePlayButton.onTouchEnded += OnButton;
		
			gameCircleButton.transform.parent.gameObject.SetActive(false);
		}
	}

	
	public override void Show()
	{
		base.Show();
		
		Refresh();
	}
	
	public override void Refresh()
	{
		base.Refresh();
				
		// Reading from Settings on every refresh keeps the toggles right even when the flags were
		// changed elsewhere.
		bool musicOn = Settings.instance.musicOn;
		bool sfxOn = Settings.instance.sfxOn;
		
		musicButton.state = musicOn;
		sfxButton.state = sfxOn;

		var restorableIAPItems = Shop.instance.GetRestorableIAPItems();
		int numAvailable = 0;
		
		for (int i = 0; i < restorableIAPItems.Count; i ++)
		{
			ConfigData_Shop_Item restorableIAPItem = restorableIAPItems[i];
				
			if (restorableIAPItem.id.IsSameAs("NutDoubler") && BoostsManager.instance.GetCount(BoostType.NutDoubler) == 0)
			{
				numAvailable ++;
			}
				
			else if (restorableIAPItem.id.IsSameAs("RemoveAds") && PersistentData.misc.adsEnabled == true)
			{
				numAvailable ++;
			}
		}
		
		// On Amazon builds the GameCircle row is visible only while the social system reports
		// authentication, so it follows sign-in changes on each refresh. On other builds the
		// Google Play row's parent is deactivated here.
		if (AndroidUtils.isAmazonBuild)
		{
			gameCircleButton.transform.parent.gameObject.SetActive(SocialGamingManager.system.IsAuthenticated());
		}
		
		else
		{
			googlePlayButton.transform.parent.gameObject.SetActive(false);
		}
		
		restoreButton.transform.parent.gameObject.SetActive(false);
	}

	private void OnButton(Button button, MyTouch touch)
	{
		if (button == privacyPolicyButton)
		{
			string url = Config.misc.privacyPolicyUrl;
			
			OpenURL(url);
		}
		
		else if (button == gameCenterButton)
		{
			SocialGamingManager.system.ShowLeaderboard(Leaderboards.id, SocialGaming.LeaderboardTimeScope.AllTime);
			
			if (onSocialGamingButton != null)
			{
				onSocialGamingButton();
			}
		}
		
		else if (button == gameCircleButton)
		{
			// This repeats the build check from Start, so achievements open only on Amazon builds.
			if (AndroidUtils.isAmazonBuild)
			{
				SocialGamingManager.system.ShowAchievements();
			}
		}
		
		else if (button == googlePlayButton)
		{
			if (AndroidUtils.isAmazonBuild == false)
			{
				GooglePlayHelper.ShowGooglePlayPopup();
			}
		}
				
		else if (button == promoCodeButton)
		{
			PromoCodes.instance.EnterCode();
			
			if (onPromoCodeButton != null)
			{
				onPromoCodeButton();
			}
		}
		
		else if (button == supportButton)
		{
			string url = Config.misc.supportUrl;
			
			OpenURL(url);
		}
		
		else if (button == restoreButton)
		{
			// OnRestorePurchases receives the result of the restore; the second argument passed
			// here is null.
			IAPHelper.RestoreAndShowPopup(OnRestorePurchases, null);
		}
		
		else if (button == creditsButton)
		{
			string url = Config.misc.creditsUrl;
			
			OpenURL(url);
		}
	}
	
	private void OnRestorePurchases(bool success, IAP.TransactionList transactionList)
	{
		// A failed restore changes nothing and does not refresh. On success every transaction is
		// matched against the shop's restorable items by product id.
		if (success == true)
		{
			for (int i = 0; i < transactionList.Count; i ++)
			{
				string productId = transactionList[i].productId;
							
				// Transactions with a null or empty product id are skipped, and so are ids that
				// match no restorable item.
				if (string.IsNullOrEmpty(productId) == false)
				{
					ConfigData_Shop_Item restorableIAPItem = Shop.instance.FindRestorableIAPItemWithProductId(productId);
								
					if (restorableIAPItem != null)
					{
						//Check if NutDoubler IAP and add one Doubler if the count is 0
						if (restorableIAPItem.id.IsSameAs("NutDoubler") && BoostsManager.instance.GetCount(BoostType.NutDoubler) == 0)
						{
							// The grant happens only when the count is zero, so repeated restores
							// never leave more than one doubler. Example: count 0 becomes 1; count
							// 1 is left unchanged.
							BoostsManager.instance.IncreaseCount(BoostType.NutDoubler, 1);
							
							PersistentData.instance.Save(true);
						}
									
						//Check if RemoveAds enabled then disable removing all Ads and save
						else if (restorableIAPItem.id.IsSameAs("RemoveAds") && PersistentData.misc.adsEnabled == true)
						{
							PersistentData.misc.adsEnabled = false;
							
							PersistentData.instance.Save(true);
						}
						
						else if (restorableIAPItem.categoryId == ShopCategoryId.GarageIAP)
						{
							// A garage purchase is mapped to a car by the first garage entry whose
							// product matches the id. If no entry matches, nothing is marked owned
							// and nothing is saved.
							ConfigData_Garage_Item garageItem = Config.garage.carList.FindFirstOrDefault(x => x.product.IsSameAs(productId));
							
							if (garageItem != null)
							{
								Garage.instance.SetCarOwned(garageItem.carId);
								PersistentData.instance.Save(true);							
							}
						}
					}
				}				
			}
		
			// The refresh runs once after all transactions, so the toggles and rows show the
			// restored state.
			Refresh();
		}
	}
	
	private void OpenURL(string url)
	{		
		// Links open in an in-app web view from the EtceteraAndroid plugin rather than in an
		// external browser.
		EtceteraAndroid.showWebView(url);
	}
}
