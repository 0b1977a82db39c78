/*
 * Shows a modal popup and reports which button closed it. Start waits for Config, sets the reward
 * label and hides the graphics. Show fires onShow and clears the result. It then runs ShowCR,
 * which shows the reward or OK button, pushes the popup input layer, freezes time and hooks both
 * buttons to OnButton. ShowCR waits until OnButton stores a result, then unhooks, restores time
 * and input and hides. Only after that does the caller's callback get the result.
 */
using System;
using System.Collections;

using UnityEngine;

using Common;
using Toolbox;
using Common.Support;

public class FacebookPopup : MySingletonMonoBehaviour<FacebookPopup>
{
	public static Action onShow;
	
	public GameObject gfx;
	
	public Button closeButton;
	public Button rewardButton;
	
	public SpriteMeshGlyphExt rewardLabel;
	
	public GameObject buttonOk;
	public GameObject buttonReward;
	
	public SpriteMeshGlyphExt[] labels;
	
	public bool reward			{get;set;}
	public bool hidden			{get{return !gfx.activeInHierarchy;}}
	
	protected override void Awake()
	{
		base.Awake();

		reward		= true;

		transform.localPosition = Vector3.zero; // if we don't do this it's out of position for the fade

		Camera cam = GameObject.FindGameObjectWithTag("UI_POPUP_CAMERA").camera;

		closeButton.GetComponent<TouchBox>().camera = cam;
		rewardButton.GetComponent<TouchBox>().camera = cam;
	}
	
	IEnumerator Start()
	{
		yield return StartCoroutine(Config.instance.WaitUntilInitialised());
		
		UIHelper.SetText(rewardLabel, "{0}", Config.misc.facebookLoginReward);
		
		gfx.SetActive(false);
	}
	
	public void Show(Action<FacebookPopupResult> onResult)
	{
		if(FacebookPopup.onShow != null)
		{
			FacebookPopup.onShow();
		}

		_result = null;
		// The callback reads _result.Value only after ShowCR ends, and ShowCR only ends once a
		// button has stored a result.
		StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, ShowCR(), delegate {if(onResult != null) onResult(_result.Value);}));
	}
	
	IEnumerator ShowCR()
	{
		gfx.SetActive(true);

		buttonReward.SetActive(reward);
		buttonOk.SetActive(!reward);

		// labels must hold at least two entries; the second is shown only when a reward is
		// offered.
		labels[1].visible = reward;
		
		MyInput.instance.PushInputLayer(InputLayer.Popup);
		// Input is held off while the handlers are hooked, and released just after.
		MyInput.instance.inputDisabled = true;

		float savedTimeScale = Time.timeScale;
		// A time scale of 0 pauses the game, but the per-frame wait below still resumes each
		// frame.
		Time.timeScale = 0;
		
		closeButton.onTouchEnded += OnButton;
		rewardButton.onTouchEnded += OnButton;
				
		MyInput.instance.inputDisabled = false;

		while(!_result.HasValue)
		{
			yield return null;
		}
		
		MyInput.instance.inputDisabled = true;
		
		rewardButton.onTouchEnded -= OnButton;
		closeButton.onTouchEnded -= OnButton;

		Time.timeScale = savedTimeScale;
		
		MyInput.instance.inputDisabled = false;
		MyInput.instance.PopInputLayer();
		
		gfx.SetActive(false);
	}
	
	void OnButton(Button button, MyTouch touch)
	{
		if(button == rewardButton)
		{
			_result = FacebookPopupResult.Reward;
		}
		else
		{
			// Any button other than the reward button, in practice the close button, counts as
			// Closed.
			_result = FacebookPopupResult.Closed;
		}
	}
	
	[ContextMenu("Show")]
	void DevShow()
	{
		Show(delegate(FacebookPopupResult result){});
	}
	
	[ContextMenu("Show (Reward)")]
	void DevShowReward()
	{
		reward = true;
		
		DevShow();
	}
	
	[ContextMenu("Show (No Reward)")]
	void DevShowNoReward()
	{
		reward = false;
		
		DevShow();
	}
	
	FacebookPopupResult? _result;
	
	static Action<FacebookPopupResult> ars;
}
