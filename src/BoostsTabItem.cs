/*
 * A shop row for a boost or powerup that expands and collapses between a closed height of 192 and
 * an open height of 544, filling its text, icons and buy controls from shop data and the boost,
 * powerup and store managers. Open and Close set Opening or Closing, run a 0.15-second coroutine
 * that moves _transitionParam from 0 to 1, and then set the final state. GetHeight combines the
 * state with that parameter, so a containing list can lay out rows mid-animation. Every real state
 * change raises onStateChanged and calls Refresh, which rebuilds the content for the item's
 * category. Touches and buy presses go out through static actions shared by all items, each
 * passing the item that raised it.
 */
using UnityEngine;

public class BoostsTabItem : BoostsTabElement
{
    public enum State
    {
        Closed,
        Opening,
        Open,
        Closing
    }

    // Boost Item Messages
    public static System.Action<BoostsTabItem> onTouched;
    /// <summary>
    /// Raised from the buy button's touch end set up in Start; because it is static, one subscriber
    /// serves every item and tells them apart by the argument.
    /// </summary>
    public static System.Action<BoostsTabItem> onBuyButtonPressed;
    /// <summary>
    /// Receives the item, the old state and the new state; ChangeState raises it only on an actual
    /// change, and before Refresh runs.
    /// </summary>
    public static System.Action<BoostsTabItem, State, State> onStateChanged;
    /// <summary>
    /// Reports _transitionParam on each frame of an opening animation, ending at exactly 1;
    /// onClosing does the same while closing.
    /// </summary>
    public static System.Action<BoostsTabItem, float> onOpening;
    public static System.Action<BoostsTabItem, float> onClosing;
    public static System.Action<BoostsTabItem> onPayByMobileButtonPressed;

    // GameObjects
    public Button buttonClosed;
    public Button buttonOpen;

    // Upper overlay
    public GameObject overlayUpper;
    public SpriteMeshAtlasExt icon;
    public SpriteMeshGlyphExt titleText;
    public SpriteMeshGlyphExt subtitleText;
    public SpriteMeshGlyphExt costTextUpper;
    public SpriteMeshGlyphExt completeText;
    public SpriteMeshAtlasExt nutIconUpper;
    public GameObject upgradeLevelsRoot;
    public SpriteMeshAtlasExt[] upgradeLevels;

    // Lower overlay
    public GameObject overlayLower;
    public SpriteMeshGlyphExt descText;
    public Button buyButton;
    public SpriteMeshGlyphExt buyButtonText;
    public SpriteMeshGlyphExt buyText;
    public SpriteMeshGlyphExt costTextLower;
    public SpriteMeshAtlasExt nutIconLower;
    public Button payByMobileButton;

    // Member data
    private State _state = State.Closed;
    /// <summary>
    /// Progress of the current open or close animation, from 0 to 1; it is left at 1 when an
    /// animation finishes and is only used by GetHeight while opening or closing.
    /// </summary>
    private float _transitionParam = 0.0f;
    private bool _buttonsDisabled;

    public State state
    {
        get
        {
            return _state;
        }
    }

    public bool isClosed
    {
        get
        {
            return _state == State.Closed;
        }
    }

    public bool isOpening
    {
        get
        {
            return _state == State.Opening;
        }
    }

    public bool isOpen
    {
        get
        {
            return _state == State.Open;
        }
    }
    
    public bool isClosing
    {
        get
        {
            return _state == State.Closing;
        }
    }

    /// <summary>
    /// Writes through to the closed, open and buy buttons only when the value changes; the
    /// pay-by-mobile button is not touched.
    /// </summary>
    public bool buttonsDisabled
    {
        get
        {
            return _buttonsDisabled;
        }
        set
        {
            if (value != _buttonsDisabled)
            {
                _buttonsDisabled = value;
                buttonClosed.isDisabled = _buttonsDisabled;
                buttonOpen.isDisabled = _buttonsDisabled;
                buyButton.isDisabled = _buttonsDisabled;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        // A null or empty icon name keeps whatever sprite the icon already shows.
        if (!string.IsNullOrEmpty(shopDataItem.icon))
        {
            icon.elementName = shopDataItem.icon;
            icon.ApplyChanges();
        }

        UIHelper.SetText(titleText, Text.Get(shopDataItem.title));

        // For special boosts, set the complete text to an 'owned' message
        if (shopDataCategory.id == ShopCategoryId.BoostsSpecial)
        {
            UIHelper.SetText(completeText, Text.Get("owned"));
        }

        // The pay-by-mobile button is hidden at start and nothing in this class shows it again.
        payByMobileButton.gameObject.SetActive(false);

        // Both the collapsed and expanded buttons raise the same onTouched, so a subscriber has to
        // read the item's state to decide between Open and Close.
        buttonClosed.onTouchEnded += (button, touch) => { if (onTouched != null) onTouched(this); };
        buttonOpen.onTouchEnded += (button, touch) => { if (onTouched != null) onTouched(this); };
        buyButton.onTouchEnded += (button, touch) => { if (onBuyButtonPressed != null) onBuyButtonPressed(this); };
    }

    /// <summary>
    /// While animating, the height is a lerp between the two constants; for example, opening with
    /// _transitionParam 0.5 gives Lerp(192, 544, 0.5) = 368.
    /// </summary>
    public override float GetHeight()
    {
        const float closedHeight = 192;
        const float openHeight = 544;

        if (isClosed)
        {
            return closedHeight;
        }
        else if (isOpen)
        {
            return openHeight;
        }
        else if (isOpening)
        {
            return Mathf.Lerp(closedHeight, openHeight, _transitionParam);
        }
        else
        {
           // Closing is the only state left here, so the lerp runs from the open height back down;
           // closing at 0.25 gives 544 - 0.25 * 352 = 456.
           return Mathf.Lerp(openHeight, closedHeight, _transitionParam);
        }
    }

    /// <summary>
    /// Sets Opening first so listeners and Refresh see the transition begin, then sets Open once
    /// OpenCR completes; nothing here stops an earlier open or close coroutine that is still
    /// running.
    /// </summary>
    public void Open()
    {
        ChangeState(State.Opening);
        StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, OpenCR(),
            () => { ChangeState(State.Open); }));
    }

    public void Close()
    {
        ChangeState(State.Closing);
        StartCoroutine(Toolbox.Coroutines.WaitForCoroutineThenDoAction(this, CloseCR(),
            () => { ChangeState(State.Closed); }));
    }

    /// <summary>
    /// Adds each frame's delta time and reports progress every frame. At 60 fps the first step is
    /// about 0.0167 / 0.15 ≈ 0.11, and it takes about nine frames; one frame longer than 0.15 s
    /// goes straight to 1.
    /// </summary>
    System.Collections.IEnumerator OpenCR()
    {
        const float duration = 0.15f;  // in secs
        float time = 0.0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            if (time > duration)
            {
                _transitionParam = 1.0f;
            }
            else
            {
                _transitionParam = Mathf.Clamp01(time/duration);                
            }            
            if (onOpening != null) onOpening(this, _transitionParam);
            yield return null;
        }
    }

    /// <summary>
    /// Same timing as OpenCR, reported through onClosing; the parameter still rises from 0 to 1,
    /// and GetHeight reverses the lerp for closing.
    /// </summary>
    System.Collections.IEnumerator CloseCR()
    {
        const float duration = 0.15f;  // in secs
        float time = 0.0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            if (time > duration)
            {
                _transitionParam = 1.0f;
            }
            else
            {
                _transitionParam = Mathf.Clamp01(time/duration);
            }            
            if (onClosing != null) onClosing(this, _transitionParam);
            yield return null;
        }
    }

    /// <summary>
    /// Rebuilds the row for the current state and category. The closed button shows in every state
    /// except Open, so the row looks closed during both animations, and the lower overlay is filled
    /// only when fully open. Complete and subtitle texts are hidden first, and the category
    /// branches turn them back on as needed.
    /// </summary>
    void Refresh()
    {
        buttonClosed.gameObject.SetActive(!isOpen);
        buttonOpen.gameObject.SetActive(isOpen);
        overlayLower.SetActive(isOpen);
        upgradeLevelsRoot.SetActive(shopDataCategory.id == ShopCategoryId.Powerups);
        completeText.visible = false;
        subtitleText.visible = false;

        // Special boosts are priced by the store rather than in game currency; ownership is read
        // from the NutDoubler count whichever item this row shows.
        if (shopDataCategory.id == ShopCategoryId.BoostsSpecial)
        {
            bool owned = BoostsManager.instance.GetCount(BoostType.NutDoubler) > 0;
            IAP.Product product = null;
            // product stays null when the store has no products, and that shows the "na" text in
            // place of a price.
            if (ShopIAP.instance.productsAvailable)
            {
                product = ShopIAP.instance.FindProduct(shopDataItem.product);
            }

            completeText.visible = owned;
            costTextUpper.visible = !owned;

            if (owned)
            {
                UIHelper.SetText(completeText, Text.Get("owned"));
            }
            else
            {
                string price = product == null ? Text.Get("na") : product.formattedPrice;
                UIHelper.SetText(costTextUpper, price);
            }

            nutIconUpper.visible = false;

            if (isOpen)
            {
                UIHelper.SetText(descText, Text.Get(shopDataItem.desc));
                nutIconLower.visible = false;
                // The buy button needs the item to be unowned and store products to be available;
                // the same test below picks between showing and hiding the buy texts.
                buyButton.gameObject.SetActive(!owned && ShopIAP.instance.productsAvailable);

                if (!owned && ShopIAP.instance.productsAvailable)
                {
                    buyText.visible = true;
                    costTextLower.visible = true;
                    buyButtonText.visible = true;
                    UIHelper.SetText(buyText, Text.Get("buy_for"));
                    // Copies the upper cost text set above, so both overlays show the same price.
                    UIHelper.SetText(costTextLower, costTextUpper.text);
                    UIHelper.SetText(buyButtonText, Text.Get("ok"));
                }
                else
                {
                    buyText.visible = false;
                    costTextLower.visible = false;
                    buyButtonText.visible = false;
                }
            }

            return;
        }
        else if (shopDataCategory.id == ShopCategoryId.SingleUse)
        {
            // The item id must parse to a BoostType; MysteryBox rows show no owned count.
            BoostType boostType = shopDataItem.id.ParseEnum<BoostType>();

            if (boostType == BoostType.MysteryBox)
            {
                subtitleText.visible = false;
            }
            else
            {
                subtitleText.visible = true;
                int count = BoostsManager.instance.GetCount(boostType);
                UIHelper.SetText(subtitleText, Text.Get("you_have_x", count));
            }

            costTextUpper.visible = true;
            // Single-use items show their shop cost as a number next to the nut icon in both
            // overlays.
            string cost = shopDataItem.cost.ToString();
            UIHelper.SetText(costTextUpper, cost);
            nutIconUpper.visible = true;

            if (isOpen)
            {
                UIHelper.SetText(descText, Text.Get(shopDataItem.desc));
                buyButton.gameObject.SetActive(true);
                buyText.visible = true;
                nutIconLower.visible = true;
                costTextLower.visible = true;
                buyButtonText.visible = true;
                UIHelper.SetText(buyText, Text.Get("buy_1_for"));
                UIHelper.SetText(costTextLower, costTextUpper.text);
                UIHelper.SetText(buyButtonText, Text.Get("ok"));
            }
        }
        else if (shopDataCategory.id == ShopCategoryId.Powerups)
        {
            // The item id must parse to a PowerupType; a null next level means the powerup is
            // maxed out, so the complete text replaces the price.
            PowerupType powerupType = shopDataItem.id.ParseEnum<PowerupType>();

            int level = PowerupManager.instance.GetLevel(powerupType);
            int? nextLevel = PowerupManager.instance.GetNextLevel(powerupType);
            bool maxedOut = !nextLevel.HasValue;

            // Hide all levels except for current level
            for (int i = 0; i < 6; i++)
            {
                // Exactly one of the first six level sprites is shown, the one at index level; a
                // level of 6 or more leaves them all hidden.
                upgradeLevels[i].visible = (i == level);
            }

            completeText.visible = maxedOut;
            nutIconUpper.visible = !maxedOut;
            costTextUpper.visible = !maxedOut;

            if (!maxedOut)
            {
                var item = Powerups.instance.GetPowerup(powerupType);
                // The price shown is the next level's cost, not the current one's; for example, at
                // level 1 with a next level of 2 it shows levels[2].cost.
                int cost = item.levels[nextLevel.Value].cost;
                string costStr = cost.ToString();
                UIHelper.SetText(costTextUpper, costStr);
            }

            if (isOpen)
            {
                var item = Powerups.instance.GetPowerup(powerupType);
                // The description belongs to the current level, while the price above belongs to
                // the next one.
                string desc = item.levels[level].desc;
                UIHelper.SetText(descText, Text.Get(desc));
                buyButton.gameObject.SetActive(!maxedOut);
                buyText.visible = !maxedOut;
                nutIconLower.visible = !maxedOut;
                costTextLower.visible = !maxedOut;
                buyButtonText.visible = !maxedOut;


                if (!maxedOut)
                {
                    // Level 0 counts as not yet bought, so the label offers a buy; any higher
                    // level offers an upgrade.
                    if (level == 0)
                    {
                        UIHelper.SetText(buyText, Text.Get("buy_for"));    
                    }
                    else
                    {
                        UIHelper.SetText(buyText, Text.Get("upgrade_for"));    
                    }
                    
                    UIHelper.SetText(costTextLower, costTextUpper.text);
                    UIHelper.SetText(buyButtonText, Text.Get("ok"));
                }
            }
        }
    }

    /// <summary>
    /// The show and refresh tab messages both simply rebuild the row.
    /// </summary>
    void UITab_Message_Show()
    {
        Refresh();
    }

    void UITab_Message_Refresh()
    {
        Refresh();
    }

    /// <summary>
    /// A request for the current state does nothing, so listeners and Refresh run only on real
    /// changes; listeners run before Refresh, so they see the new state while the old visuals are
    /// still in place.
    /// </summary>
    void ChangeState(State newState)
    {
        State oldState = _state;
        if (newState != oldState)
        {
            _state = newState;
            if (onStateChanged != null) onStateChanged(this, oldState, newState);
            Refresh();
        }
    }
}
