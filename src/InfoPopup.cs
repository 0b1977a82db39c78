/*
 * Shows a modal information popup for a content id. Its text and URLs come from the first
 * Config.infoPopup.contentList entry with that id, and its picture is the child SpriteMeshAtlasExt
 * under picturesRoot whose GameObject name equals the id. Show starts ShowCR, which fills the
 * text, shows the matching picture, pushes the Popup input layer and sets Time.timeScale to zero.
 * It then waits each frame until OnButton sets _result. Only the close button sets _result; the
 * watch and buy buttons open their URLs and leave the popup open. Call CanShow first, because
 * ShowCR reads _content fields without checking for null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Support;
using UnityEngine;
using Text = Toolbox.Text;

public class InfoPopup : MySingletonMonoBehaviour<InfoPopup> {
    [SerializeField] public GameObject gfx;
    [SerializeField] public Transform background;
    [SerializeField] public GameObject picturesRoot;
    [SerializeField] public Button closeButton;
    [SerializeField] public Button watchButton;
    [SerializeField] public Button buyButton;
    [SerializeField] public SpriteMeshGlyphExt titleText;
    [SerializeField] public SpriteMeshGlyphExt[] infoText;
    [SerializeField] public SpriteMeshGlyphExt blurbText;
    /// <summary>
    /// Raised with the watch URL only after Helper.TryOpenURL reports success.
    /// </summary>
    public static Action<string> onViewedVideo;
    /// <summary>
    /// Stays null while the popup waits; ShowCR polls it every frame and tears down once OnButton
    /// assigns it. Show resets it before each run.
    /// </summary>
    InfoPopupResult? _result = null;
    List<SpriteMeshAtlasExt> _pictures;
    ConfigData_InfoPopup_Content _content;

    protected override void Awake() {
        base.Awake();
        transform.localPosition = Vector3.zero;
        // The true argument includes inactive children, so pictures that ShowPicture has hidden
        // are still found on later lookups.
        _pictures = picturesRoot.GetComponentsInChildren<SpriteMeshAtlasExt>(true).ToList();
    }

    IEnumerator Start() {
        // The popup must not be visible on startup.
        yield return null;

        gfx.SetActive(false);
    }

    public bool CanShow(string id) {
        // Refuses while gfx is already active, so a second Show cannot overlap a running ShowCR.
        // It also needs both a config entry and a picture named after the id.
        return !gfx.activeInHierarchy && FindContent(id) != null && FindPicture(id) != null;
    }

    public void Show(string id) {
        _result = null;
        StartCoroutine(ShowCR(id));
    }

    IEnumerator ShowCR(string id) {
        gfx.SetActive(true);

        _content = FindContent(id);
        // Both URLs must be non-null; an empty string hides the matching button.
        watchButton.gameObject.SetActive(_content.watchUrl.Length > 0);
        buyButton.gameObject.SetActive(_content.buyUrl.Length > 0);
        titleText.SetText(Text.Get(_content.titleText));
        // infoText needs at least two elements; only the first two are filled.
        infoText[0].SetText(Text.Get(_content.text0));
        infoText[1].SetText(Text.Get(_content.text1));

        blurbText.SetText(Text.Get(_content.blurbText));

        SpriteMeshAtlasExt pic = FindPicture(id);
        ShowPicture(pic);

        // Change input layer and disable input. The disabling is because
        // the layer change occurs at the earliest convenience so a button 
        // touch event may already be in the pipeline.
        MyInput.instance.PushInputLayer(InputLayer.Popup);
        MyInput.instance.inputDisabled = true;

        // Store and change the timescale.
        float savedTimeScale = Time.timeScale;
        // With timeScale at zero, time-scaled gameplay pauses, but the wait loop below still runs
        // because a null yield resumes every frame whatever the timeScale.
        Time.timeScale = 0.0f;

        // Handlers are attached only after the layer push and detached before the pop, so presses
        // are handled only while this popup owns input.
        closeButton.onTouchEnded += OnButton;
        watchButton.onTouchEnded += OnButton;
        buyButton.onTouchEnded += OnButton;

        MyInput.instance.inputDisabled = false;

        while (_result == null) {
            yield return null;
        }

        // Input stays disabled while handlers are removed and timeScale is restored, mirroring the
        // setup above.
        MyInput.instance.inputDisabled = true;

        closeButton.onTouchEnded -= OnButton;
        watchButton.onTouchEnded -= OnButton;
        buyButton.onTouchEnded -= OnButton;
        Time.timeScale = savedTimeScale;

        MyInput.instance.inputDisabled = false;
        MyInput.instance.PopInputLayer();

        // Cleared only after the buttons are unsubscribed, so OnButton never reads a null _content
        // from this run.
        _content = null;
        gfx.SetActive(false);
    }

    void OnButton(Button button, MyTouch touch) {
        // The pressed button is matched by identity; only close ends the wait loop in ShowCR.
        if (closeButton == button) {
            _result = InfoPopupResult.Closed;
        } else if (watchButton == button) {
            string url = _content.watchUrl;
            if (Helper.TryOpenURL(url)) {

                if (onViewedVideo != null) {
                    onViewedVideo(url);
                }
            }
        } else if (buyButton == button) {
            string url = _content.buyUrl;
            if (Helper.TryOpenURL(url)) {
            }
        }
    }

    SpriteMeshAtlasExt FindPicture(string id) {
        int picCount = _pictures.Count;
        for (int i = 0; i < picCount; i++) {
            SpriteMeshAtlasExt pic = _pictures[i];
            // CompareTo returns 0 for names equal under the current culture's comparison; the
            // first match in child order wins.
            if (pic.name.CompareTo(id) == 0) {
                return pic;
            }
        }
        return null;
    }

    void ShowPicture(SpriteMeshAtlasExt picture) {
        int picCount = _pictures.Count;
        for (int i = 0; i < picCount; i++) {
            SpriteMeshAtlasExt pic = _pictures[i];
            // Activates only the given picture and deactivates every other; passing null hides
            // them all.
            pic.gameObject.SetActive(picture == pic);
        }
    }

    ConfigData_InfoPopup_Content FindContent(string id) {
        // Returns the earliest entry whose id matches, so duplicate ids resolve to the first, or
        // null if none matches.
        return Config.infoPopup.contentList.FirstOrDefault(c => c.id.CompareTo(id) == 0);
    }

    /// <summary>
    /// Each attribute binds _Show to one id with a Group number and names _CanShow as its IsEnabled
    /// check.
    /// </summary>
    [Tweak(new object[] { "PeopleCarrier" }, IsEnabled = "_CanShow", Group = 2)]
    [Tweak(new object[] { "Limo" }, IsEnabled = "_CanShow", Group = 2)]
    [Tweak(new object[] { "Hammerhead" }, IsEnabled = "_CanShow", Group = 1)]
    [Tweak(new object[] { "DodgeRam" }, IsEnabled = "_CanShow", Group = 2)]
    [Tweak(new object[] { "Kombi" }, IsEnabled = "_CanShow", Group = 3)]
    [Tweak(new object[] { "Camaro" }, IsEnabled = "_CanShow", Group = 1)]
    [Tweak(new object[] { "Herald" }, IsEnabled = "_CanShow", Group = 1)]
    [Tweak(new object[] { "Titanic" }, IsEnabled = "_CanShow", Group = 3)]
    [Tweak(new object[] { "Polizia" }, IsEnabled = "_CanShow", Group = 2)]
    [Tweak(new object[] { "AygoRed" }, IsEnabled = "_CanShow", Group = 3)]
    [Tweak(new object[] { "AygoBlueStripes" }, IsEnabled = "_CanShow", Group = 3)]
    [Tweak(new object[] { "Oliver" }, IsEnabled = "_CanShow", Group = 1)]
    void _Show(string id) {
        // A request while the popup is open, or for an id lacking content or a picture, does
        // nothing.
        if (CanShow(id)) {
            Show(id);
        }
    }

    bool _CanShow(string id) {
        return CanShow(id);
    }
}
