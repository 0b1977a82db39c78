/*
 * Midas reward tab that owns the four MidasButton rows and handles their touches. Awake publishes
 * this tab through the static instance, and Start collects the rows and subscribes a handler to
 * each row's button. A Facebook, Twitter or video touch grants its configured currency once,
 * guarded by a flag in PersistentData that is saved at once. It then refreshes the tab and opens
 * the matching link, so later touches only open the link.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Common;
using Common.Support;

using Object = UnityEngine.Object;


public class MidasTab : UITab
{
	private static MidasTab _instance;
	public static MidasTab instance
	{
		get
		{
			return _instance;
		}
	}
    public MidasButton rewardsButton;
    public MidasButton facebookButton;
    public MidasButton twitterButton;
	public MidasButton videoButton;
    private MidasButton[] midasButtons;

    protected override void Awake()
    {
        base.Awake();

		_instance = this;
    }

	protected override void Start () 
    {
		base.Start();

        midasButtons = new MidasButton[]
        {
            rewardsButton,
            facebookButton,
            twitterButton,
			videoButton
        };

        rewardsButton.button.onTouchEnded += new Action<Button, MyTouch>(OnRewardsButton);
        facebookButton.button.onTouchEnded += new Action<Button, MyTouch>(OnFacebookButton);
        twitterButton.button.onTouchEnded += new Action<Button, MyTouch>(OnTwitterButton);
		videoButton.button.onTouchEnded += new Action<Button, MyTouch>(OnVideoButton);
	}

    public override void Show()
    {
        base.Show();

        Refresh();
    }

    public override void Refresh()
    {
		base.Refresh();
	}
	
	/// <summary>
	/// Opens promo code entry through PromoCodes.instance; this handler grants nothing itself and
	/// sets no flag.
	/// </summary>
	private void OnRewardsButton(Button button, MyTouch touch)
	{
        string message = Text.Get("enter_promo_code");
		PromoCodes.instance.EnterCode();
	}
	
    private void OnFacebookButton(Button button, MyTouch touch)
    {
        // The flag is set and saved right after the credit. With facebookNuts at 500, the first
        // touch adds 500 nuts and later touches add nothing.
        if (!PersistentData.misc.midasFacebookRewardGiven)
        {
			Currency.instance.IncreaseBy(CurrencyType.Nuts, Config.midas.facebookNuts);
            PersistentData.misc.midasFacebookRewardGiven = true;
            PersistentData.instance.Save(true);
        }        

        Refresh();

        // The social page opens from a coroutine one frame later, not inside the touch handler.
        StartCoroutine(OpenSocialPage(MidasButton.ButtonType.Facebook));
    }
	
    private void OnTwitterButton(Button button, MyTouch touch)
    {
        if (!PersistentData.misc.midasTwitterRewardGiven)
        {
			Currency.instance.IncreaseBy(CurrencyType.Nuts, Config.midas.twitterNuts);
            PersistentData.misc.midasTwitterRewardGiven = true;
            PersistentData.instance.Save(true);
        }

        Refresh();

        StartCoroutine(OpenSocialPage(MidasButton.ButtonType.Twitter));
    }
	
	private void OnVideoButton(Button button, MyTouch touch)
	{
		string url = Config.midas.videoUrl;
		// Returns before any reward when no video link is set, matching the hidden video row.
		if(string.IsNullOrEmpty(url))
		{
			return;
		}
		
		if (!PersistentData.misc.midasVideoRewardGiven)
        {
			Currency.instance.IncreaseBy(CurrencyType.Spanners, Config.midas.videoSpanners);
			// Unlike the social rewards, the spanner grant also raises a notification.
			NotificationHelper.Spanners(Config.midas.videoSpanners);
            PersistentData.misc.midasVideoRewardGiven = true;
            PersistentData.instance.Save(true);
        }  
		
		Refresh();
		
		// The video link opens at once through Helper.TryOpenURL, not through the delayed
		// coroutine.
		Helper.TryOpenURL(url);
	}

    private IEnumerator OpenSocialPage(MidasButton.ButtonType buttonType)
    {
        // This seems to be required when opening the native app on iOS.
        yield return null;

        // Any type other than Facebook uses twitterUrl; an empty or null link opens nothing.
        string url = null;

        if (buttonType == MidasButton.ButtonType.Facebook)
        {
			url = Config.midas.facebookUrl;
        }
        else
        {
			url = Config.midas.twitterUrl;
        }

        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
	}
}
