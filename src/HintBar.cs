/*
 * Shows a sliding hint banner with an optional arrow, reachable through a static instance. Start
 * subscribes to screen changes and tab shows so the bar hides itself, then deactivates it. Show
 * turns the bar on, places the arrow for the chosen location and plays the slide-on animation.
 * Hide plays the slide-off animation. Two methods receive messages by name: one deactivates the
 * bar and the other starts the arrow bobbing.
 */
using UnityEngine;
using System.Collections;

using Common;

public class HintBar : MyMonoBehaviour
{
	public enum ArrowLocation
	{
		Location1of4,
		Location2of4,
		Location3of4,
		Location4of4,
		Location1of3,
		Location2of3,
		Location3of3,
		Location1of2,
		Location2of2,
		LocationGarageMode,
	}
	
	public Animation anim;

	public Transform bar;
	public Transform arrow;
	
	public SpriteMeshGlyphExt text;
	
	public bool arrowOn				= true;
	
	public ArrowLocation arrowLocation;

	public static HintBar instance		{get;private set;}
	
	/// <summary>
	/// This is also false while any parent is inactive.
	/// </summary>
	public bool isActive				{get{return gameObject.activeInHierarchy;}}
	
	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}

	void Start()
	{
		UI.onChangeScreenBegan += OnChangeScreenBegan;		
		UITab.onShowTab += OnShowTab;
		
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		// Unsubscribing stops the static events from calling into a destroyed bar.
		UI.onChangeScreenBegan -= OnChangeScreenBegan;
		UITab.onShowTab -= OnShowTab;
	}
	
	public void SetText(string s)
	{
		UIHelper.SetText(text, s);
	}
	
	[ContextMenu("Show")]
	public void Show()
	{
		// Show does nothing while the bar is already active, so new arrow settings take effect
		// only from the next showing.
		if(!isActive)
		{
			gameObject.SetActive(true);

			arrow.gameObject.SetActive(arrowOn);

			if(arrowOn)
			{
				float x = 0;

				// Each location maps to a fixed x: quarters use ±436 and ±144, thirds use ±288 and
				// 0, halves use ±144, and garage mode uses 460.
				if(arrowLocation == HintBar.ArrowLocation.Location1of4)
				{
					x = -436;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location2of4)
				{
					x = -144;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location3of4)
				{
					x = 144;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location4of4)
				{
					x = 436;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location1of3)
				{
					x = -288;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location2of3)
				{
					x = 0;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location3of3)
				{
					x = 288;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location1of2)
				{
					x = -144;
				}
				if(arrowLocation == HintBar.ArrowLocation.Location2of2)
				{
					x = 144;
				}
				if(arrowLocation == HintBar.ArrowLocation.LocationGarageMode)
				{
					x = 460;
				}

				arrow.SetLocalPositionX(x);
				arrow.SetLocalPositionY(-20);

				// Only the garage-mode arrow is turned 180 degrees.
				float rot = (arrowLocation == HintBar.ArrowLocation.LocationGarageMode) ? 180f : 0f;

				arrow.transform.eulerAngles = new Vector3(0f, 0f, rot);
			}
			
			AnimateOn();
		}
	}

	public void Show(string s, bool arrowOn, HintBar.ArrowLocation arrowLocation)
	{
		SetText(s);
		
		// This overload stores text and arrow settings first, so Show uses them.
		this.arrowOn = arrowOn;
		this.arrowLocation = arrowLocation;

		Show();
	}

	[ContextMenu("Hide")]
	public void Hide()
	{
		if(isActive)
		{
			AnimateOff();
		}
	}

	System.Collections.IEnumerator PulsateArrowCR()
	{
		float time = 0f;
		
		while(true)
		{
			// PingPong over time*2 swings t from 0 to 1 and back every second, so y runs from -20
			// to 20; at time 0.25, t is 0.5 and y is 0.
			float t = Mathf.PingPong(time * 2f, 1f);

			float y = t * 40f - 20f;
			arrow.SetLocalPositionY(y);

			// This uses scaled time, so the bob stands still while time is frozen.
			time += Time.deltaTime;
			
			yield return null;
		}
	}
	
	void AnimateOn()
	{
		anim.Play("HintBarSlideOn");
	}
	
	void AnimateOff()
	{
		anim.Play("HintBarSlideOff");
	}
	
	void HideBarMessage(GameObject sender)
	{
		gameObject.SetActive(false);
	}
	
	void PulsateArrowMessage(GameObject sender)
	{
		if(arrowOn)
		{
			// The bob starts only when the arrow is shown, and deactivating the bar stops the
			// coroutine.
			StartCoroutine(PulsateArrowCR());
		}
	}
	
	void OnChangeScreenBegan(UIScreen fromScreen, UIScreen toScreen)
	{
		Hide();
	}
	
	void OnShowTab(UITab tab)
	{
		Hide();
	}	
}
