/*
 * A single modal popup. Show picks which buttons are visible, pushes the Popup input layer and
 * freezes time, then waits each frame until a button press or ForceClose sets a result. When it
 * closes, it removes its button handlers, restores the saved time scale and the input layer, moves
 * itself off-screen, resets its icons and labels, deactivates, and passes the result to the
 * caller's onClosed callback. Content such as the title and main text is left for callers to set
 * on the public fields.
 */
using UnityEngine;
using System;
using System.Collections;

public class Popup : MyMonoBehaviour
{
    static Popup _instance;

    public Button okButton;
    public SpriteMeshGlyphExt okButtonLabel;
    public Button backButton;
    public SpriteMeshGlyphExt backButtonLabel;
    public Button googlePlaySignInButton;
    public Button googlePlayLeaderboardsButton;
    public Button googlePlayAchievementsButton;
    public Button payByMobileButton;
    public SpriteMeshGlyphExt payByMobileButtonLabel;
    public SpriteMeshGlyphExt titleText;
    public SpriteMeshGlyphExt mainText;
    public SpriteMeshGlyphExt miscText1;
    public SpriteMeshGlyphExt miscText2;
    public SpriteMeshAtlasExt nutIcon;
    public SpriteMeshAtlasExt spannerIcon;
    public SpriteMesh overlay;

    /// <summary>
    /// A null value means the popup is still open. Any value ends the wait on the next frame.
    /// </summary>
    PopupResult? _result = null;

    public static Popup instance { get { return _instance; } }
    public bool hidden
    { 
        get 
        {
            return !gameObject.activeInHierarchy;
        } 
    }

	float _defaultButtonX;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
        // Every touch box under the popup is assigned the camera tagged UI_POPUP_CAMERA.
        Camera cam = GameObject.FindGameObjectWithTag("UI_POPUP_CAMERA").camera;
        UIHelper.SetCameraOnAllTouchBoxes(gameObject, cam);
    }

    void Start()
    {
        // The ok button's position in the editor is kept as its two-button position, because the
        // one-button layout moves it to x = 0.
        _defaultButtonX = okButton.localPositionX;
        nutIcon.visible = false;
        spannerIcon.visible = false;
        miscText1.visible = false;
        miscText2.visible = false;
        UIHelper.SetText(okButtonLabel, Text.Get("ok"));
        UIHelper.SetText(backButtonLabel, Text.Get("cancel"));
        gameObject.SetActive(false);
    }

    public void Show(PopupButtonConfig buttonConfig, Action<PopupResult> onClosed)
    {
        _result = null;
        
        gameObject.SetActive(true);
        // Every button is hidden first, so only the ones enabled for the chosen layout remain
        // visible.
        okButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(false);
        googlePlaySignInButton.gameObject.SetActive(false);
        googlePlayLeaderboardsButton.gameObject.SetActive(false);
        googlePlayAchievementsButton.gameObject.SetActive(false);
        payByMobileButton.gameObject.SetActive(false);

        if (buttonConfig == PopupButtonConfig.OneButton)
        {
            okButton.localPositionX = 0f;
            okButton.gameObject.SetActive(true);
        }
        else if (buttonConfig == PopupButtonConfig.TwoButtons)
        {
            okButton.localPositionX = _defaultButtonX;
            okButton.gameObject.SetActive(true);
            backButton.gameObject.SetActive(true);
        }
        else if (buttonConfig == PopupButtonConfig.GooglePlaySignIn)
        {
            googlePlaySignInButton.gameObject.SetActive(true);
        }
        else if (buttonConfig == PopupButtonConfig.GooglePlayLeaderboardsAndAchievements)
        {
            googlePlayLeaderboardsButton.gameObject.SetActive(true);
            googlePlayAchievementsButton.gameObject.SetActive(true);
        }
        else if (buttonConfig == PopupButtonConfig.TwoButtonsPlusPayByMobile)
        {
            okButton.localPositionX = _defaultButtonX;
            okButton.gameObject.SetActive(true);
            backButton.gameObject.SetActive(true);
        }

        localPositionY = 0f;
        MyInput.instance.PushInputLayer(InputLayer.Popup);
        // The previous time scale is held in the closure below. For example, 1 becomes 0 while the
        // popup is open and is restored to 1 on close.
        float savedTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        // The handlers are added on every Show and removed in WaitCR once a result exists, which
        // keeps one subscription per open popup.
        okButton.onTouchEnded += OnButton;
        backButton.onTouchEnded += OnButton;
        googlePlaySignInButton.onTouchEnded += OnButton;
        googlePlayLeaderboardsButton.onTouchEnded += OnButton;
        googlePlayAchievementsButton.onTouchEnded += OnButton;
        payByMobileButton.onTouchEnded += OnButton;

        Action action = () =>
        {
            Time.timeScale = savedTimeScale;
            MyInput.instance.PopInputLayer();
            localPositionY = -10000f;
            mainText.visible = true;
            nutIcon.visible = false;
            spannerIcon.visible = false;
            miscText1.visible = false;
            miscText2.visible = false;
            UIHelper.SetText(okButtonLabel, Text.Get("ok"));
            UIHelper.SetText(backButtonLabel, Text.Get("cancel"));
            gameObject.SetActive(false);
            if (onClosed != null)
            {
                // Here _result is known to be set, because the action runs only after WaitCR
                // leaves its wait loop.
                onClosed(_result.Value);
            }
        };
        // A yield of null still advances each frame while the time scale is 0, so the wait loop
        // keeps polling even though time is frozen.
        StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, WaitCR(), action));
    }

    public void ForceClose()
    {
        // The popup closes as if the back button had been pressed, starting on the next frame the
        // wait loop checks.
        _result = PopupResult.Cancel;
    }

    IEnumerator WaitCR()
    {
        while (_result == null)
        {
            yield return null;
        }

        okButton.onTouchEnded -= OnButton;
        backButton.onTouchEnded -= OnButton;
        googlePlaySignInButton.onTouchEnded -= OnButton;
        googlePlayLeaderboardsButton.onTouchEnded -= OnButton;
        googlePlayAchievementsButton.onTouchEnded -= OnButton;
        payByMobileButton.onTouchEnded -= OnButton;
    }

    void OnButton(Button button, MyTouch touch)
    {
        if (button == okButton)
        {
            _result = PopupResult.Ok;
        }
        else if (button == backButton)
        {
            _result = PopupResult.Cancel;
        }
        else if (button == googlePlaySignInButton)
        {
            _result = PopupResult.GooglePlaySignIn;
        }
        else if (button == googlePlayLeaderboardsButton)
        {
            _result = PopupResult.GooglePlayLeaderboards;
        }
        else if (button == googlePlayAchievementsButton)
        {
            _result = PopupResult.GooglePlayAchievements;
        }
        else if (button == payByMobileButton)
        {
            // The pay-by-mobile button reports the same result as ok.
            _result = PopupResult.Ok;
        }
    }

    [ContextMenu("Show 1 Button")]
    public void DevShow1Button()
    {
        Show(PopupButtonConfig.OneButton, null);
    }

    [ContextMenu("Show 2 Button")]
    public void DevShow2Button()
    {
        Show(PopupButtonConfig.TwoButtons, null);
    }

    [ContextMenu("Show Google Play Sign In")]
    public void DevShowGooglePlaySignIn()
    {
        Show(PopupButtonConfig.GooglePlaySignIn, null);
    }

    [ContextMenu("Show Google Play L&A")]
    public void DevShowGooglePlayLA()
    {
        Show(PopupButtonConfig.GooglePlayLeaderboardsAndAchievements, null);
    }

    [ContextMenu("Show 2 Button plus PBM")]
    public void DevShow2ButtonPlusPBM()
    {
        Show(PopupButtonConfig.TwoButtonsPlusPayByMobile, null);
    }
}
