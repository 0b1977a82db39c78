/*
 * Root controller for the UI screens, kept as a static singleton. Awake gathers the screens,
 * cameras and hint bar and creates the info popup. Start spreads setup over frames and then shows
 * the home screen. Forward and Back navigate through a back stack. ChangeScreen hides the old
 * screen, sets the background, and shows the new one. During that change _currentScreen is null,
 * which makes isScreenChangeInProgress true and causes Forward and Back to do nothing. Listeners
 * are told when a change begins and when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI : MonoBehaviour
{
	public const float HEIGHT = 2048f;
	public const float WIDTH = 1536f;
	public enum Id
	{
		Unknown
	,	Ok
	,	Back
	,	Challenges
	,	Mates
	,	Me
	,	Pitstop
	,	Missions	
	,	Daily
	,	Garage
	,	Stats
	,	Boosts
	,	Bank
	,	Settings
	,	Home
	,	TapToPlay
	,	Resume
	,	Hud
	,	Score
	,	Pause
	,	Cancel
	,	Next
	,	MissionSummary
	,	Weekly
	,	Free
	,	Collection
	}
	
	public SpriteMeshAtlasExt background;
	
	public HomeScreen homeScreen;
	public UIScreen settingsScreen;
	public UIScreen challengesScreen;
	public UIScreen matesScreen;
	public UIScreen meScreen;
	public PitstopScreen pitstopScreen;
	public HudScreen hudScreen;
	public PauseScreen pauseScreen;
	public UIScreen missionSummaryScreen;
	public ScoreScreen scoreScreen;
	
	public InfoPopup infoPopupPrefab;
	
	private UIScreen[] _screens;
	private Camera[] _cameras;
	
	private UIScreen _currentScreen;
	private Stack<UIScreen> _backStack;
	
	private static UI _instance;
	public static UI instance { get { return _instance; } }
	
	public HintBar hintBar { get; private set; }
	
	public static System.Action<UIScreen, UIScreen> onChangeScreenBegan;
	public static System.Action<UIScreen, UIScreen> onChangeScreenEnded;
	
	public UIScreen currentScreen
	{
		get { return _currentScreen; }
	}
	
	public bool isScreenChangeInProgress
	{
		get { return currentScreen == null; }
	}
	
	private void Awake()
	{
		_instance = this;
		
		// Without the includeInactive flag only active children are found, so screens must be
		// active at Awake; Start deactivates them afterwards.
		_screens = GetComponentsInChildren<UIScreen>();
		
		hintBar = GetComponentInChildren<HintBar>();
		
		_cameras = GetComponentsInChildren<Camera>();
		
		_backStack = new Stack<UIScreen>(4);
		
		Helper.Instantiate(infoPopupPrefab, transform);
	}
	
	private IEnumerator Start()
	{
		background.visible = false;
			
		// On low-spec Kindle devices every UI camera starts disabled, and only EnableAllCameras
		// turns them back on.
		if (AndroidUtils.getLowSpecKindle() == true)
		{
			foreach (Camera camera in _cameras)
			{
				camera.enabled = false;
			}
		}

		yield return null;
		
		yield return null;
		
		// Text is set after two frames; the screens are deactivated only after that, then one more
		// frame passes before home is shown.
		InitAutoSetTextObjects();
		
		foreach (UIScreen screen in _screens)
		{
			screen.gameObject.SetActive(false);
		}
		
		yield return null;

		System.Action onCompleted = () =>
		{
		};

		// The current screen is set before Show, so no change counts as in progress during the
		// first show, and no hide step runs.
		_currentScreen = homeScreen;
		
		_currentScreen.Show(null, onCompleted);
		
		yield return new WaitForSeconds(1f);
	}
	
	public void EnableAllCameras()
	{		
		foreach (Camera camera in _cameras)
		{
			camera.enabled = true;
		}
	}
	
	private void InitAutoSetTextObjects()
	{
		// Passing true includes inactive objects; entries with no textId or without a
		// SpriteMeshGlyphExt are skipped.
		AutoSetText[] autoSetTexts = GetComponentsInChildren<AutoSetText>(true);
		
		for (int a = 0, count = autoSetTexts.Length; a < count; a ++)
		{
			AutoSetText autoSetText = autoSetTexts[a];
			
			if(string.IsNullOrEmpty(autoSetText.textId) == false)
			{		
				SpriteMeshGlyphExt ext = autoSetText.GetComponent<SpriteMeshGlyphExt>();
				
				if (ext)
				{
					string s = Text.Get(autoSetText.textId);
					
					UIHelper.SetText(ext, s);
				}
			}
		}
	}
	
	private void Update()
	{
	}
	
	public void Forward(UIScreen toScreen, Id? tab = null)
	{
		if (_currentScreen != null)
		{
			// The current screen is pushed only when the target has a Back button, so only those
			// screens can return to it.
			if (toScreen.HasBackButton() == true)
			{
				_backStack.Push(_currentScreen);
			}
			
			ChangeScreen(toScreen, tab);
		}
	}
	
	public void Back()
	{
		if (_currentScreen != null)
		{
			// Stack.Pop throws InvalidOperationException on an empty stack, so Back needs an
			// earlier Forward that pushed a screen.
			_currentScreen.Back();

			UIScreen screen = _backStack.Pop();		
			
			ChangeScreen(screen);
		}
	}
	
	private void ChangeScreen(UIScreen toScreen, Id? tab = null)
	{
		UIScreen fromScreen = _currentScreen;
		
		// Nulling the current screen marks the change as in progress until onCompleted restores
		// it.
		_currentScreen = null;
		
		if (onChangeScreenBegan != null)
		{
			onChangeScreenBegan(fromScreen, toScreen);
		}
		
		System.Action onCompleted = () =>
		{
			_currentScreen = toScreen;
			
			if (onChangeScreenEnded != null)
			{
				onChangeScreenEnded(fromScreen, toScreen);
			}
		};
			
		StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, ChangeScreenCR(fromScreen, toScreen, tab), onCompleted));
	}
	
	private IEnumerator ChangeScreenCR(UIScreen fromScreen, UIScreen toScreen, Id? tab)
	{
		yield return StartCoroutine(HideScreenCR(fromScreen));
		
		// The shared background is turned off for the home and HUD screens and on for every other
		// screen.
		background.visible = (toScreen != homeScreen && toScreen != hudScreen);
		
		yield return StartCoroutine(ShowScreenCR(toScreen, tab));
	}
	
	private IEnumerator HideScreenCR(UIScreen screen)
	{
		bool done = false;
		
		screen.Hide(() =>
		{
			done = true;
		});
		
		while (done == false)
		{
			yield return null;
		}
	}
	
	private IEnumerator ShowScreenCR(UIScreen screen, Id? tab)
	{
		bool done = false;
		
		screen.Show(tab, () =>
		{
			done = true;
		});
		
		while (done == false)
		{
			yield return null;
		}
	}
}
