/*
 * Base class for tabs inside a screen's TabGroup. Show records the time, raises the static
 * onShowTab event, and broadcasts a show message to children. Refresh broadcasts a refresh
 * message. SwapIn and SwapOut broadcast a begin message, run a 0.15 s slide and fade, call back,
 * and then broadcast an end message. The Fade is taken from this same object, and subclasses can
 * override the per-frame SwapIn and SwapOut.
 */
using UnityEngine;
using System.Collections;
using Toolbox;

public class UITab : MyMonoBehaviour
{
	public UI.Id id;
	
	public float showTime { get; private set; }
	
	public Fade fade { get; private set; }
	
	private CameraScroller _cameraScroller;
	
	protected CameraScroller cameraScroller
	{
		get { return _cameraScroller;}
	}
	
	private float _defaultLocalPositionY;
	
	/// <summary>
	/// This is the vertical slide distance, in local units.
	/// </summary>
	private float _travel = 30.0f;
	
	protected override void Awake()
	{
		base.Awake();
		
		fade = GetComponent<Fade>();
		
		_cameraScroller = GetComponentInChildren<CameraScroller>();
	}
		
	protected virtual void Start()
	{
		// The rest Y is captured in Start, so it is whatever localPositionY is at the tab's first
		// Start.
		_defaultLocalPositionY = localPositionY;
	}
	
	public void DestroyFade()
	{
		Destroy(fade);
		
		fade = null;
	}
	
	public static System.Action<UITab> onShowTab;
	
	public virtual void Show()
	{
		showTime = Time.time;
		
		if (onShowTab != null)
		{
			onShowTab(this);
		}

		BroadcastMessage("UITab_Message_Show", null, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Refresh()
	{
		BroadcastMessage("UITab_Message_Refresh", null, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Back()
	{
	}
	
	public virtual void SwapIn(System.Action onCompleted)
	{
		BroadcastMessage("UITab_Message_SwapInBegin", null, SendMessageOptions.DontRequireReceiver);
		
		System.Action swapInCompleted = () =>
		{
			// The caller's callback runs before the end broadcast, so children receive SwapInEnd
			// after the tab group has continued.
			onCompleted();
			
			BroadcastMessage("UITab_Message_SwapInEnd", null, SendMessageOptions.DontRequireReceiver);
		};
		
		StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, SwapInCR(), swapInCompleted));
	}
	
	public virtual void SwapOut(System.Action onCompleted)
	{
		BroadcastMessage("UITab_Message_SwapOutBegin", null, SendMessageOptions.DontRequireReceiver);
		
		System.Action swapOutCompleted = () =>
		{
			onCompleted();
			
			BroadcastMessage("UITab_Message_SwapOutEnd", null, SendMessageOptions.DontRequireReceiver);
		};
		
		StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, SwapOutCR(), swapOutCompleted));
	}
	
	protected virtual void SwapIn(float t)
	{
		// Example: rest Y 100 makes the tab slide from 130 down to 100 while fading in; SwapOut
		// goes from 100 to 70 while fading out.
		localPositionY = Mathf.Lerp(_defaultLocalPositionY + _travel, _defaultLocalPositionY, t);
		
		fade.SetAlpha(t);
	}
	
	protected virtual void SwapOut(float t)
	{
		localPositionY = Mathf.Lerp(_defaultLocalPositionY, _defaultLocalPositionY - _travel, t);
		
		fade.SetAlpha(1.0f - t);
	}
	
	private IEnumerator SwapInCR()
	{
		float duration = 0.15f;

		yield return StartCoroutine(Toolbox.Coroutines.RepeatActionForDuration(duration, (t) =>
		{
			SwapIn(t);
			
		}, MyTime.DeltaTime));
		
	}
	
	private IEnumerator SwapOutCR()
	{
		float duration = 0.15f;

		yield return StartCoroutine(Toolbox.Coroutines.RepeatActionForDuration(duration, (t) =>
		{
			SwapOut(t);
			
		}, MyTime.DeltaTime));
		
	}
}
