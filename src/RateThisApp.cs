/*
 * Asks for a store review after some mission sets and gives spanners when the review prompt
 * reports that the market will open. The prompt is offered at most once per app version, because
 * the version is stored only when the reward is given.
 */
using System;
using Common.Support;
using UnityEngine;

public class RateThisApp : MySingletonMonoBehaviour<RateThisApp>, IControlPanelDrawer
{
	private bool _askingForReview;
		
	protected override void Awake()
	{
		base.Awake();
		
		Missions.onGoToNextMissionSet += OnGoToNextMissionSet;
	}

	void OnDestroy()
	{
		Missions.onGoToNextMissionSet -= OnGoToNextMissionSet;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= OnAlertButtonClickedEventAndroid;
	}
	
	private void Start()
	{
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += OnAlertButtonClickedEventAndroid;
	}
	
	private void OnGoToNextMissionSet(int index)
	{
		if (CanShow(index))
		{
			Show();
		}
	}
	
	private bool CanShow(int missionSetIndex)
	{
		if (missionSetIndex < 2)
		{
			return false; // wait until player is familiar with the game
		}

		if (PersistentData.misc.rateThisAppVersion.CompareTo(version) == 0)
		{
			return false; // already prompted for this version
		}

		// Index 2 gives (2+1)%3 = 0, so it shows; index 3 gives 1, so it does not. The prompt is
		// offered at 2, 5, 8 and so on.
		if ((missionSetIndex + 1) % 3 != 0)
		{
			return false; // only every third mission set
		}

		return true;
	}
	
	private void Show()
	{
		_askingForReview = true;
		
		string question = Text.Get("rate_this_app");
		string reward = Text.Get("rate_this_app_reward", Config.misc.rateThisAppSpannerReward);

		// The only difference between the two branches is the third argument, which carries the
		// Amazon build flag.
		if (AndroidUtils.isAmazonBuild)
		{
			EtceteraAndroid.askForReviewNow(question, reward, true);
		}
		else
		{
			EtceteraAndroid.askForReviewNow(question, reward, false);
		}
	}
	
	/// <summary>
	/// The Android event carries no answer, so it is passed on as "yes" and opening the market
	/// counts as reviewing.
	/// </summary>
	private void OnAlertButtonClickedEventAndroid()
	{
		OnAlertButtonClickedEvent("yes");
	}
	
	private void OnAlertButtonClickedEvent(string s)
	{
		// The flag ties the reward to a prompt opened by Show and pays it at most once per prompt.
		if (_askingForReview)
		{
			bool reviewed = false;
			reviewed = s.ToLower().StartsWith("yes");
			
			if (reviewed)
			{
				// Storing the current version makes CanShow refuse any further prompt for this
				// version.
				PersistentData.misc.rateThisAppVersion = version;
				int spannerReward = Config.misc.rateThisAppSpannerReward;
				Currency.instance.IncreaseBy(CurrencyType.Spanners, spannerReward);
				NotificationHelper.Spanners(spannerReward);
				PersistentData.instance.Save(true);
			}
			
			_askingForReview = false;
		}
	}
	
	private string version
	{
		get
		{
			return AndroidUtils.version;
		}
	}
	
	void IControlPanelDrawer.Draw(Rect rect)
	{
		const float w = 1.0f;
		const float h = 0.05f;
		
		if (ControlPanelHelper.Button("Dump Version", w, h))
		{
		}

		if (ControlPanelHelper.Button("Dump Saved Version", w, h))
		{
		}

		if (ControlPanelHelper.Button("Rate this app", w, h))
		{
			Show();
		}
	}
}
