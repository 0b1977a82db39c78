/*
 * Base class for full-screen UI panels driven by UI.Forward and UI.Back. Awake adds a Fade,
 * records the hidden position, and caches the child buttons, tab group and show/hide listeners.
 * Show activates the screen, refreshes its buttons, selects a tab, and runs a 0.15 s fade-in. Hide
 * runs the matching fade-out, then calls back and deactivates. Navigation buttons go back, move
 * forward to a target screen, or swap tabs. Subclasses can hook OnShow and OnHide or override the
 * per-frame Show and Hide.
 */
using UnityEngine;
using System.Collections;

public class UIScreen : MyMonoBehaviour
{
	public float showTime { get; private set; }
	public Fade fade { get; private set; }
	
	private Vector3 _localPositionWhenHidden;
	
	protected CurrencyButton _currencyButton;
	
	protected MultiplierButton _multiplierButton;
	
	protected NavButtonGroup _navButtonGroup;
	
	public NavButtonGroup navButtonGroup
	{
		get { return _navButtonGroup; }
	}
	
	protected TabGroup _tabGroup;
	
	public TabGroup tabGroup
	{
		get { return _tabGroup; }
	}
	
	protected OnShowAndHideScreen[] _showAndHideComponents;
	
	protected override void Awake()
	{
		base.Awake();
		
		fade = gameObject.AddComponent<Fade>();
		
		// The hidden position is the scene position at Awake; showing moves the screen to the
		// origin.
		_localPositionWhenHidden = transform.localPosition;
		
		_currencyButton = GetComponentInChildren<CurrencyButton>();
		
		_multiplierButton = GetComponentInChildren<MultiplierButton>();
		
		_navButtonGroup = GetComponentInChildren<NavButtonGroup>();
				
		_tabGroup = GetComponentInChildren<TabGroup>();
				
		_showAndHideComponents = GetComponentsInChildren<OnShowAndHideScreen>();
		
		// There is no null check here, so every screen needs a TabGroup among its children.
		_tabGroup.onSwapTabBegan += OnSwapTabBegan;
		_tabGroup.onSwapTabEnded += OnSwapTabEnded;
	}
	
	protected virtual void Start()
	{
		if (null != _navButtonGroup)
		{
			_navButtonGroup.onButton += OnNavButton;
		}
		
		if (null != _currencyButton)
		{
			_currencyButton.onTouchEnded += OnCurrencyButton;
		}
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = Color.grey;
		
		Vector2 center = transform.position;
		
		Vector3 extents = new Vector3();
		extents.y = UI.HEIGHT;
		extents.x = extents.y * 0.5633803f;
		extents.z = 1.0f;
		
		Gizmos.DrawWireCube(center, extents);
	}
	
	public bool HasBackButton()
	{
		// A screen counts as having a back button only if its nav group holds a button with the
		// Back id; UI.Forward uses this to decide whether to push.
		return (_navButtonGroup != null && _navButtonGroup.GetButton(UI.Id.Back) != null);
	}
	
	public virtual void Back()
	{
		_tabGroup.Back();
	}
	
	public virtual void Show(UI.Id? tab, System.Action onCompleted)
	{
		showTime = Time.time;
		
		gameObject.SetActive(true);
		
		if (null != _currencyButton)
		{
			_currencyButton.Refresh();
		}
		
		if (null != _multiplierButton)
		{
			_multiplierButton.Refresh();
		}
		
		UI.Id id = UI.Id.Unknown;
		
		// An explicit tab is shown and selected directly; otherwise the tab group picks its own
		// tab, and that tab's id drives the nav selection.
		if (tab != null)
		{
			id = tab.Value;

			_tabGroup.Show(id);
		}
		
		else
		{
			_tabGroup.Show();
		
			id = _tabGroup.currentTab.id;
		}
		
		if (_navButtonGroup != null)
		{
			_navButtonGroup.SetSelectedButton(id);
		}
		
		StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, ShowCR(), onCompleted));
		
		// StartCoroutine runs ShowCR up to its first yield, so Show(0) has already moved the
		// screen before OnShow runs; the fade has not finished yet.
		OnShow(tab);
	}
	
	public virtual void Hide(System.Action onCompleted)
	{		
		OnHide();
		
		System.Action hideCompleted = () =>
		{
			// The caller's callback runs while the screen is still active, and deactivation
			// follows it.
			onCompleted();
			
			gameObject.SetActive(false);
		};
		
		StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, HideCR(), hideCompleted));
	}
	
	protected virtual void OnNavButton(NavButton navButton)
	{
		// Back takes priority; a nav button with no target screen swaps tabs within this screen.
		if (navButton.id == UI.Id.Back)
		{
			UI.instance.Back();
		}
		
		else if (navButton.targetScreen != null)
		{
			UI.instance.Forward(navButton.targetScreen);
		}
		
		else
		{
			_tabGroup.SwapTo(navButton.id);
		}
	}
	
	protected virtual void OnCurrencyButton(Button button, MyTouch touch)
	{		
		UI.instance.Forward(UI.instance.pitstopScreen, UI.Id.Bank);
	}
	
	protected virtual void Show(float t)
	{
		// The first frame (t exactly 0) snaps the screen to the origin; later frames only fade.
		if (t == 0f)
		{
			localPosition = Vector3.zero;
		}
		
		for (int i = 0; i < _showAndHideComponents.Length; i++)
		{
			_showAndHideComponents[i].OnShowScreen(t);
		}
		
		fade.SetAlpha(t);
	}
	
	protected virtual void Hide(float t)
	{
		// Only the final call (t exactly 1) returns the screen to its hidden position.
		if (t == 1f)
		{
			localPosition = _localPositionWhenHidden;
		}
		
		for (int i = 0; i < _showAndHideComponents.Length; i++)
		{
			_showAndHideComponents[i].OnHideScreen(t);
		}
		
		fade.SetAlpha(1f - t);
	}
	
	private IEnumerator ShowCR()
	{
		float duration = 0.15f;
		float time = 0f;
		
		// Example: with 0.05 s frames, t runs 0, 0.33, 0.67, and then the explicit final call uses
		// 1, so the end state never depends on frame timing.
		while (time < duration)
		{
			float t = Mathf.Clamp01(time / duration);
			
			Show(t);
			
			time += MyTime.deltaTime;
			
			yield return null;
		}
		
		Show(1f);
	}
	
	private IEnumerator HideCR()
	{
		float duration = 0.15f;
		float time = 0f;
		
		while (time < duration)
		{
			float t = Mathf.Clamp01(time / duration);
			
			Hide(t);
			
			time += MyTime.deltaTime;
			
			yield return null;
		}
		
		Hide(1f);
	}
	
	private void OnSwapTabBegan(UITab fromTab, UITab toTab)
	{
		// The nav highlight moves when a swap begins, not when it ends.
		_navButtonGroup.SetSelectedButton(toTab.id);
	}
	
	private void OnSwapTabEnded(UITab fromTab, UITab toTab)
	{
	}
	
	protected virtual void OnShow(UI.Id? tab)
	{
	}
	
	protected virtual void OnHide()
	{
	}
}
