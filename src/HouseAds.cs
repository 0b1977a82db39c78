/*
 * Shows one configured house ad as a modal popup. Show starts at a random config entry and walks
 * the list in a circle until CanShowAd allows one. An ad passes only if a child HouseAd carries
 * its name, now falls between its dates and its interval in minutes has passed since it was last
 * shown. Show then stores the time and runs ShowCR. ShowCR activates only the matching child,
 * pushes the popup input layer and freezes time. It slides the background in from the left, waits
 * for the close button, slides it out to the right and restores everything. The control panel adds
 * buttons that open the popup or any ad by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.Support;
using Toolbox;

public class HouseAds : MySingletonMonoBehaviour<HouseAds>, Common.Support.IControlPanelDrawer
{
	/// <summary>
	/// This is the slide distance; the background rests at -offscreenX until shown.
	/// </summary>
	const float offscreenX = 2000;
	const float moveDuration = 0.5f;
	
	public GameObject gfx;
	
	public Transform background;
	
	public Button closeButton;
	
	HouseAdsResult? _result;
	
	HouseAd[] _ads;
	int _numAds;
	
	/// <summary>
	/// Maps each config ad to the ticks of its last showing; 0 means never shown.
	/// </summary>
	Dictionary<ConfigData_HouseAds_HouseAd, long> _dic;
		
	void IControlPanelDrawer.Draw(Rect r)
	{
		float height = 1f;
		float y = 0.05f;
		
		// The debug buttons are greyed out when no ads are configured.
		GUI.enabled = Config.houseAds.houseAdList.Count > 0;
		
		if(GUILayout.Button("House Ad Show", CP.LO(height, y)))
		{
			ControlPanel.instance.Hide();
			
			Show();
		}
		
		foreach(ConfigData_HouseAds_HouseAd houseAd in Config.houseAds.houseAdList)
		{
			if(GUILayout.Button(houseAd.name, CP.LO(height, y)))
			{
				ControlPanel.instance.Hide();
				
				// This path skips CanShowAd and does not record a showing time.
				_ShowAd(houseAd.name);
			}
		}
		
		GUI.enabled = true;
	}
	
	protected override void Awake()
	{
		base.Awake();

		transform.localPosition = Vector3.zero; // if we don't do this it's out of position for the fade

		_ads = GetComponentsInChildren<HouseAd>(true);
		
		_numAds = _ads.Length;
		
		Camera cam = GameObject.FindGameObjectWithTag("UI_POPUP_CAMERA").camera;

		closeButton.GetComponent<TouchBox>().camera = cam;
	}
	
	IEnumerator Start()
	{
		yield return StartCoroutine(Config.instance.WaitUntilInitialised());
		
		_dic = new Dictionary<ConfigData_HouseAds_HouseAd, long>();
		
		foreach(ConfigData_HouseAds_HouseAd ad in Config.houseAds.houseAdList)
		{
			// Add throws if the same key appears twice in the list.
			_dic.Add(ad, 0);
		}
		
		background.SetLocalPositionX(-offscreenX);
		
		gfx.SetActive(false);
	}
		
	public void Show()
	{
		int num = Config.houseAds.houseAdList.Count;
		
		if(num == 0)
		{
			return;
		}
		
		// The upper bound is exclusive, so i is a valid index.
		int i = UnityEngine.Random.Range(0, num);
		
		// Example: with 3 ads and a start of 2, the loop tries 2, 0 and 1. If none passes, nothing
		// is shown.
		for(int x = 0; x < num; x++)
		{
			ConfigData_HouseAds_HouseAd ad = Config.houseAds.houseAdList[i];
			
			CanShowAdResult canShow = CanShowAd(ad);
			
			if(canShow == CanShowAdResult.Yes)
			{
				_dic[ad] = DateTime.Now.Ticks;

				ShowAd(ad.name);

				break;
			}
			else
			{
				i++;
				
				if(i == num)
				{
					i = 0;	
				}
			}
		}
	}

	CanShowAdResult CanShowAd(ConfigData_HouseAds_HouseAd ad)
	{
		if(!DoesAdExist(ad.name))
		{
			return CanShowAdResult.NotAvailable;
		}
		
		DateTime now = DateTime.Now;
		
		if(now < ad.startDate)
		{
			return CanShowAdResult.NotStarted;
		}
		else if(now > ad.endDate)
		{
			return CanShowAdResult.Ended;
		}
		
		// This needs Start to have filled _dic, and every ad here must be one of the configured
		// entries.
		long last = _dic[ad];
		
		// For a never-shown ad the tick value 0 gives the earliest DateTime, so its interval has
		// always passed.
		DateTime lastDateTime = new DateTime(last);
		
		// Example: last shown at 10:00 with an interval of 30 means no repeat before 10:30.
		DateTime nextDateTime = lastDateTime.AddMinutes(ad.interval);
		
		if(now < nextDateTime)
		{
			return CanShowAdResult.ShownRecently;
		}
		
		return CanShowAdResult.Yes;
	}
	
	enum CanShowAdResult
	{
		Yes,
		NotStarted,
		Ended,
		ShownRecently,
		NotAvailable,
	}
	
	bool DoesAdExist(string adName)
	{
		for(int i = 0; i < _numAds; i++)
		{
			HouseAd ad = _ads[i];
			
			// Matching is by exact name equality.
			if(ad.name.CompareTo(adName) == 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	void ShowAd(string adName)
	{
		_result = null;
		StartCoroutine(ShowCR(adName));
	}
	
	IEnumerator ShowCR(string adName)
	{
		gfx.SetActive(true);
		
		for(int i = 0; i < _numAds; i++)
		{
			HouseAd ad = _ads[i];
			
			bool active = ad.name.CompareTo(adName) == 0;
			
			ad.gameObject.SetActive(active);
		}
		
		MyInput.instance.PushInputLayer(InputLayer.Popup);
		MyInput.instance.inputDisabled = true;

		float savedTimeScale = Time.timeScale;
		Time.timeScale = 0;

		// As t runs from 0 to 1 the background moves from x -2000 to 0; moveOff below carries it
		// from 0 to 2000.
		Action<float> moveOn = delegate(float t){background.SetLocalPositionX(-offscreenX * (1 - t));};

		// The slide advances by MyTime.DeltaTime, while Unity's scaled delta is zero with the time
		// scale at 0.
		yield return StartCoroutine(Toolbox.Coroutines.RepeatActionForDuration(moveDuration, moveOn, MyTime.DeltaTime));

		// Close is hooked only after the slide-in, so it cannot fire mid-slide.
		closeButton.onTouchEnded += OnCloseButton;
		
		MyInput.instance.inputDisabled = false;
		
		while(!_result.HasValue)
		{
			yield return null;
		}
		
		MyInput.instance.inputDisabled = true;
		
		closeButton.onTouchEnded -= OnCloseButton;

		Action<float> moveOff = delegate(float t){background.SetLocalPositionX(offscreenX * t);};

		yield return StartCoroutine(Toolbox.Coroutines.RepeatActionForDuration(moveDuration, moveOff, MyTime.DeltaTime));

		// Time and input are restored only after the slide-out finishes.
		Time.timeScale = savedTimeScale;
		
		MyInput.instance.inputDisabled = false;
		MyInput.instance.PopInputLayer();
		
		gfx.SetActive(false);
	}

	void OnCloseButton(Button button, MyTouch touch)
	{
		_result = HouseAdsResult.Closed;
	}
	
	[Common.Support.Tweak]
	void _Show()
	{
		Show();
	}
	
	[Common.Support.Tweak(groupName="A")]
	[Common.Support.Tweak(groupName="B")]
	[Common.Support.Tweak(groupName="C")]
	[Common.Support.Tweak(groupName="D")]
	void _ShowAd(string name)
	{
		ShowAd(name);
	}
}
