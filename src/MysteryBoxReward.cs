/*
 * Runs the reward screen for mystery box prizes. Show moves the object on screen, pushes the
 * Reward input layer and runs ShowCR, which awards all special prizes and then all normal ones,
 * one at a time. Each AwardPrizeCR waits for a tap to open the fridge, reveals the prize, waits
 * for a second tap, then grants it through GivePrize and saves. When ShowCR ends, the cleanup pops
 * the input layer, hides the object, moves it back off screen and calls onClosed. The _touched
 * flag, set by touchBox, is the only link between input and the award sequence.
 */
using System;
using System.Collections;
using Toolbox;
using UnityEngine;
using Text = Toolbox.Text;

public class MysteryBoxReward : MyMonoBehaviour {
    /// <summary>
    /// Set in Awake, so instance is available even though Start deactivates the object.
    /// </summary>
    static MysteryBoxReward _instance;
    [SerializeField] public SpriteMeshGlyphExt mainText;
    [SerializeField] public SpriteMeshGlyphExt prizeText;
    [SerializeField] public SpriteMeshAtlasExt background;
    [SerializeField] public SpriteMeshAtlasExt fridgeIcon;
    [SerializeField] public SpriteMeshAtlasExt specialFridgeIcon;
    [SerializeField] public SpriteMeshAtlasExt nutIcon;
    [SerializeField] public SpriteMeshAtlasExt spannerIcon;
    [SerializeField] public SpriteMeshAtlasExt shieldIcon;
    [SerializeField] public SpriteMeshAtlasExt plus5Icon;
    [SerializeField] public SpriteMeshAtlasExt sunburst;
    [SerializeField] public TouchBox touchBox;
    [SerializeField] public Transform fridgeIcons;
    [SerializeField] public Transform prizeIcons;
    [SerializeField] public Button prizesButton;
    public static Action<ConfigData_MysteryBox_Prize> onGiveReward;
    /// <summary>
    /// Taken from the scene position in Start and restored when a show ends.
    /// </summary>
    Vector3 _offscreenPos = new Vector3();
    bool _touched;
    /// <summary>
    /// True while special prizes are being awarded; OnPrizesButton passes it to FridgePrizesPopup.
    /// </summary>
    bool _special;

    public static MysteryBoxReward instance {
        get {
            return _instance;
        }
    }

    public bool hidden {
        get {
            return !gameObject.activeInHierarchy;
        }
    }

    protected override void Awake() {
        base.Awake();
        _instance = this;
    }

    void Start() {
        _offscreenPos = localPosition;
        touchBox.onTouchEnded += OnTouchEnded;
        prizesButton.onTouchEnded += OnPrizesButton;

        // Deactivated after subscribing, so the handlers stay attached while hidden.
        gameObject.SetActive(false);
    }

    void Update() {
    }

    public void Show(int numNormalPrizes, int numSpecialPrizes, Action onClosed = null) {
        // Must activate first, since Unity cannot start coroutines on an inactive object.
        gameObject.SetActive(true);

        // Move on screen.
        localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        // Deactivating the object stops all its coroutines, which is what ends this endless spin
        // and any sunburst spins.
        StartCoroutine(SpinCR(background, 60.0f));

        MyInput.instance.PushInputLayer(InputLayer.Reward);

        // Run until completion.
        StartCoroutine(Coroutines.WaitForCoroutineThenDoAction(this, ShowCR(numNormalPrizes, numSpecialPrizes), () => {

            // Runs after ShowCR completes and undoes the setup above in reverse.
            MyInput.instance.PopInputLayer();
            gameObject.SetActive(false);

            // Move off screen.
            localPosition = _offscreenPos;

            if (onClosed != null) {
                onClosed();
            }
        }));
    }

    IEnumerator ShowCR(int numNormalPrizes, int numSpecialPrizes) {
        // First the number of special prizes, then the number of normal prizes
        int count = numSpecialPrizes;
        // Set before the loop, so the prizes button lists special prizes during these awards.
        _special = true;
        // A count of zero or less skips the loop; each prize finishes its AwardPrizeCR before the
        // next one is fetched.
        while (count > 0) {
            ConfigData_MysteryBox_Prize prize = MysteryBox.instance.GetPrizeToAward(_special);
            yield return StartCoroutine(AwardPrizeCR(prize, _special));
            count--;
        }

        count = numNormalPrizes;
        _special = false;
        while (count > 0) {
            ConfigData_MysteryBox_Prize prize = MysteryBox.instance.GetPrizeToAward(_special);
            yield return StartCoroutine(AwardPrizeCR(prize, _special));
            count--;
        }
    }

    IEnumerator AwardPrizeCR(ConfigData_MysteryBox_Prize prize, bool special) {
        // Clears any tap left from the previous prize so it cannot skip the first wait.
        _touched = false;

        // Paint
        HidePrizeIcons();
        prizesButton.gameObject.SetActive(true);
        prizeText.visible = false;
        sunburst.visible = false;
        specialFridgeIcon.visible = special;
        fridgeIcon.visible = !special;

        // Grow the fridge.
        StartCoroutine(Coroutines.RepeatActionForDuration(0.25f, t => {
            float scale = t;
            fridgeIcons.localScale = new Vector3(scale, scale, scale);
        }, null));

        // Show whats in it.
        mainText.visible = true;
        mainText.SetText(Text.Get("tap_to_open"));

        // Taps during the grow animation count, so a quick tap opens the fridge at once.
        while (_touched == false) {
            yield return null;
        }
        // Cleared so the tap that opened the fridge does not also satisfy the second wait.
        _touched = false;

        // Open the prize!
        SfxController.instance.PlayOneShot(AudioClipId.OpenFridge);
        // Paint
        string prizeTextId = null;
        // prizeTextId stays null for any type not listed; Text.Get receives prize.quantity as its
        // format argument.
        switch (prize.type) {
            case MysteryBoxPrizeType.Nut: {
                prizeTextId = "fridge_reward_nut";
            }
            break;
            case MysteryBoxPrizeType.Spanner: {
                prizeTextId = "fridge_reward_spanner";
            }
            break;
            case MysteryBoxPrizeType.Shield: {
                prizeTextId = "fridge_reward_shield";
            }
            break;
            case MysteryBoxPrizeType.Plus5: {
                prizeTextId = "fridge_reward_plus5";
            }
            break;
        }
        prizeText.visible = true;
        prizeText.SetText(Text.Get(prizeTextId, prize.quantity));
        mainText.visible = false;
        sunburst.visible = true;
        StartCoroutine(SpinCR(sunburst, -30.0f));

        ShowPrizeIcon(prize);
        // Hidden once a prize is revealed; the next prize's AwardPrizeCR shows it again.
        prizesButton.gameObject.SetActive(false);

        // Hide the fridge.
        StartCoroutine(Coroutines.RepeatActionForDurationThenDoAction(0.25f, t => {
            // Prize icons scale by t while the fridge scales by 1 - t, and both fridge sprites are
            // hidden when this finishes.
            float scale = t;
            prizeIcons.transform.localScale = new Vector3(scale, scale, scale);

            scale = 1 - t;
            fridgeIcons.transform.localScale = new Vector3(scale, scale, scale);
        }, () => {
            specialFridgeIcon.visible = false;
            fridgeIcon.visible = false;
        }, null));

        // Paint
        yield return new WaitForSeconds(1.0f);
        // Taps during the one-second pause above are recorded, so the wait below can end at once.
        mainText.visible = true;
        mainText.SetText(Text.Get("tap_to_continue"));

        while (_touched == false) {
            yield return null;
        }

        // The prize is granted only after the second tap; if the coroutine is stopped first,
        // nothing is granted.
        GivePrize(prize);
    }

    void GivePrize(ConfigData_MysteryBox_Prize prize) {
        // Notify any interested parties.
        if (onGiveReward != null) {
            // Listeners hear of the prize before currency or boost counts change.
            onGiveReward(prize);
        }

        // Give the loot.
        switch (prize.type) {
            // Shield prizes add IndestructableCar boosts and Plus5 prizes add MultiplierPlus5
            // boosts; nuts and spanners go to Currency.
            case MysteryBoxPrizeType.Shield: {
                BoostsManager.instance.IncreaseCount(BoostType.IndestructableCar, prize.quantity);
            }
            break;
            case MysteryBoxPrizeType.Plus5: {
                BoostsManager.instance.IncreaseCount(BoostType.MultiplierPlus5, prize.quantity);
            }
            break;
            case MysteryBoxPrizeType.Nut: {
                Currency.instance.IncreaseBy(CurrencyType.Nuts, prize.quantity);
            }
            break;
            case MysteryBoxPrizeType.Spanner: {
                Currency.instance.IncreaseBy(CurrencyType.Spanners, prize.quantity);
            }
            break;
        }

        // Saved after every prize, so each award persists even if later ones never run.
        PersistentData.instance.Save(true);
    }

    void HidePrizeIcons() {
        nutIcon.visible = false;
        spannerIcon.visible = false;
        shieldIcon.visible = false;
        plus5Icon.visible = false;
    }

    void ShowPrizeIcon(ConfigData_MysteryBox_Prize prize) {
        // At most one icon matches the prize type; a type outside these four leaves all hidden.
        nutIcon.visible = prize.type == MysteryBoxPrizeType.Nut;
        spannerIcon.visible = prize.type == MysteryBoxPrizeType.Spanner;
        shieldIcon.visible = prize.type == MysteryBoxPrizeType.Shield;
        plus5Icon.visible = prize.type == MysteryBoxPrizeType.Plus5;
    }

    void OnTouchEnded(TouchBox touchBox, MyTouch touch) {
        _touched = true;
    }

    void OnPrizesButton(Button button, MyTouch touch) {
        FridgePrizesPopup.instance.Show(_special);
    }

    /// <summary>
    /// Turns the sprite by -speed degrees per second and keeps the angle within ±360. For example,
    /// speed 60 gives a full turn every 6 seconds, and the sunburst's -30 turns the other way once
    /// every 12 seconds.
    /// </summary>
    IEnumerator SpinCR(SpriteMeshAtlasExt sprite, float speed) {
        float zRot = 0.0f;
        while (true) {
            sprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, zRot);
            zRot -= Time.deltaTime * speed;
            if (zRot < -360.0f) {
                zRot += 360f;
            } else if (zRot > 360.0f) {
                zRot -= 360.0f;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Context-menu entries that run Show with one normal prize, one special prize or one of each.
    /// </summary>
    [ContextMenu("Show Normal Prize")]
    public void DevShowNormalPrize() {
        Show(1, 0);
    }

    [ContextMenu("Show Special Prize")]
    public void DevShowSpecialPrize() {
        Show(0, 1);
    }

    [ContextMenu("Show Both Prizes")]
    public void DevShowBothPrizes() {
        Show(1, 1);
    }
}
