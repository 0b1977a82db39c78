/*
 * A button that shows the current score multiplier as x followed by its value. On
 * Multiplier.onChanged it relabels and replays its MultiplierButton animation. A press opens the
 * shared Popup with a one-button explanation.
 */
using Toolbox;
using UnityEngine;
using Text = Toolbox.Text;

public class MultiplierButton : Button {
    [SerializeField] public SpriteMeshGlyphExt label;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();

        Multiplier.onChanged += OnMultiplierChanged;
        onTouchEnded += OnButton;
    }

    void OnDestroy() {
        Multiplier.onChanged -= OnMultiplierChanged;
    }

    public void Refresh() {
        label.SetText("x{0}", Multiplier.instance.GetCurrent());
    }

    void OnMultiplierChanged(int from, int to) {
        Refresh();

        // The label updates even while inactive, but the animation runs only while the button is
        // in the active hierarchy.
        if (gameObject.activeInHierarchy) {
            label.animation.Reset();
            label.animation.Sample("MultiplierButton", 0.0f, 1.0f);
            label.animation.Play();
        }
    }

    void OnButton(Button button, MyTouch touch) {
        // Set the text on the popup.
        Popup.instance.titleText.SetText(Text.Get("score_multiplier"));
        Popup.instance.mainText.SetText(Text.Get("score_multiplier_desc"));

        // Show the popup with the OK button.
        Popup.instance.Show(PopupButtonConfig.OneButton, null);
    }
}
