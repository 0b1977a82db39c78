/*
 * Builds a scrolling bank page of purchase buttons for three shop categories (BankSpecial, Nuts,
 * Spanners), each section stacked below the previous one. Start clones a template button and a
 * BankButtonOverlay for every shop item, records each in _elements, and then destroys the
 * templates. Refresh runs on Show and whenever ShopIAP reports ProductsAvailable. It locks or
 * unlocks the RemoveAds button and moves spanner buttons down while a sale is on. Dragging the
 * camera scroller disables the buttons. Pressing an IAP item runs the purchase popup. On success
 * it grants the item, refreshes, saves, and then raises onIAP.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BankTab : UITab
{
  /// <summary>
  /// Raised after every purchase attempt made from this tab, with its result; on success the grant
  /// and save happen before it fires.
  /// </summary>
  public static Action<ConfigData_Shop_Category, ConfigData_Shop_Item, bool> onIAP;

  //--------------------------------------------------------------------------------
  // INSPECTOR

  public BankButtonOverlay bankButtonOverlay;

  /// <summary>
  /// Template buttons, one per category; Start clones one per shop item, then destroys these
  /// templates and nulls the fields.
  /// </summary>
  public Button specialButton;
  public Button nutsButton;
  public Button spannersButton;
  public Button payByMobileButton;

  /// <summary>
  /// Parents for each category's clones; Start moves nutsRoot and spannersRoot down so each section
  /// sits below the one above.
  /// </summary>
  public Transform specialRoot;
  public Transform nutsRoot;
  public Transform spannersRoot;

  public SpriteMeshGlyphExt specialHeadingText;
  public SpriteMeshGlyphExt nutsHeadingText;
  public SpriteMeshGlyphExt spannersHeadingText;

  /// <summary>
  /// Sale countdown label, rewritten every frame by Update and active only while a sale is on.
  /// </summary>
  public SpriteMeshGlyphExt spannersSaleText;

  //--------------------------------------------------------------------------------
  // PRIVATE

  float _yStep = 240;

  /// <summary>
  /// Bookkeeping for one cloned button; localY is the position it was given at creation, which
  /// Refresh uses as the base for sale offsets.
  /// </summary>
  class Element
  {
    public Button button;
    public BankButtonOverlay overlay;
    public ConfigData_Shop_Item item;
    public float localY;
    public bool isPayByMobile;
  }

  List<Element> _elements;
  /// <summary>
  /// Last value applied by SetElementsDisabled, so repeated calls with the same value skip the
  /// loop.
  /// </summary>
  bool _elementsDisabled = false;
  /// <summary>
  /// Kept so OnDestroy can remove the same delegate from the static ShopIAP event.
  /// </summary>
  Action<ShopIAPCacheState> _onIAPStateChanged;

  //--------------------------------------------------------------------------------
  // OVERRIDES / EVENTS

  protected override void Awake()
  {
    base.Awake();
  }

  protected override void Start()
  {
    base.Start();

    _elements = new List<Element>(16);

    float localY = 0.0f;

    Button button;
    BankButtonOverlay overlay;
    Element element;
    ConfigData_Shop_Item item;

    ShopCategoryId categoryId;
    ConfigData_Shop_Category category;
    List<ConfigData_Shop_Item> items;

    //
    // Special
    //

    categoryId = ShopCategoryId.BankSpecial;
    category = Shop.instance.GetCategory(categoryId);
    items = Shop.instance.GetCategoryItems(categoryId);

    specialHeadingText.text = Text.Get(category.title);
    specialHeadingText.ApplyChanges();

    for (int i = 0; i < items.Count; ++i)
    {
      item = items[i];

      // Buttons stack downwards in steps of _yStep: three items sit at 0, -240 and -480 under
      // their root.
      button = specialButton.Clone(specialRoot, new Vector3(0, localY, 0));

      // Per-iteration copies are needed because category and item are declared outside the loop;
      // capturing those directly would make every handler see the last values assigned.
      var temp1 = category;
      var temp2 = item;
      button.onTouchEnded += delegate
      {
        OnButton(temp1, temp2);
      };

      // A z of -1 places the overlay in front of its button.
      overlay = bankButtonOverlay.Clone(button.transform, new Vector3(0, 0, -1));
      overlay.shopDataCategory = category;
      overlay.shopDataItem = item;

      element = new Element();
      element.button = button;
      element.overlay = overlay;
      element.item = item;
      _elements.Add(element);

      localY -= _yStep;
    }

    //
    // Nuts
    //

    // Need to gap out the special elements a bit.
    localY = specialRoot.localPosition.y - (items.Count * _yStep + 50.0f);
    // The nuts section starts one step per special item plus a 50 gap below specialRoot, so three
    // specials give specialRoot.y - 770; localY is then reset so nuts buttons start at 0 under
    // nutsRoot.
    nutsRoot.transform.SetLocalPositionY(localY);
    localY = 0;

    categoryId = ShopCategoryId.Nuts;
    category = Shop.instance.GetCategory(categoryId);
    items = Shop.instance.GetCategoryItems(categoryId);

    UIHelper.SetText(nutsHeadingText, Text.Get(category.title));

    for (int i = 0; i < items.Count; ++i)
    {
      item = items[i];

      button = nutsButton.Clone(nutsRoot, new Vector3(0, localY, 0));

      var temp1 = category;
      var temp2 = item;
      button.onTouchEnded += delegate
      {
        OnButton(temp1, temp2);
      };

      overlay = bankButtonOverlay.Clone(button.transform, new Vector3(0, 0, -1));
      overlay.shopDataCategory = category;
      overlay.shopDataItem = item;

      element = new Element();
      element.button = button;
      element.overlay = overlay;
      element.item = item;
      _elements.Add(element);

      localY -= _yStep;
    }

    //
    // Spanners
    //

    // Need to gap out the nut elements a bit.
    localY = nutsRoot.transform.localPosition.y - (items.Count * _yStep + 50.0f);
    // Same gap rule as above, measured from nutsRoot and the number of nuts items.
    spannersRoot.transform.SetLocalPositionY(localY);
    localY = 0;

    categoryId = ShopCategoryId.Spanners;
    category = Shop.instance.GetCategory(categoryId);
    items = Shop.instance.GetCategoryItems(categoryId);

    UIHelper.SetText(spannersHeadingText, Text.Get(category.title));

    for (int i = 0; i < items.Count; ++i)
    {
      item = items[i];

      button = spannersButton.Clone(spannersRoot, new Vector3(0, localY, 0));

      var temp1 = category;
      var temp2 = item;
      button.onTouchEnded += delegate
      {
        OnButton(temp1, temp2);
      };

      overlay = bankButtonOverlay.Clone(button.transform, new Vector3(0, 0, -1));
      overlay.shopDataCategory = category;
      overlay.shopDataItem = item;

      element = new Element();
      element.button = button;
      element.overlay = overlay;
      element.item = item;
      _elements.Add(element);

      localY -= _yStep;
    }

    //
    // Various setup.
    //

    for (int i = 0; i < _elements.Count; ++i)
    {
      element = _elements[i];
      // Positions are recorded only after all three sections exist; Refresh restores spanner
      // buttons to these values.
      element.localY = element.button.localPositionY;
    }

    // After the spanners loop localY equals minus the spanner count times 240, so four spanners
    // give spannersRoot.y - 960 + 700 as the scroll limit.
    cameraScroller.min = spannersRoot.localPosition.y + localY + 700;
    // Dragging disables every unlocked button so a scroll is not taken as a press; on release they
    // are enabled only if IAP products are available.
    cameraScroller.onTouchMoving += delegate
    {
      SetElementsDisabled(true);
    };
    cameraScroller.onTouchFinished += delegate
    {
      SetElementsDisabled(!ShopIAP.instance.productsAvailable);
    };

    // If open when IAP products have been refreshed, refresh.
    ShopIAP.onStateChanged += _onIAPStateChanged = delegate(ShopIAPCacheState state)
    {
      if (state == ShopIAPCacheState.ProductsAvailable)
      {
        Refresh();
      }
    };

    // Remove all off the prefabs.
    Destroy(bankButtonOverlay.gameObject); bankButtonOverlay = null;
    // Cloning reads these templates, so they are destroyed only after all three sections are
    // built.
    Destroy(specialButton.gameObject); specialButton = null;
    Destroy(nutsButton.gameObject); nutsButton = null;
    Destroy(spannersButton.gameObject); spannersButton = null;
    Destroy(payByMobileButton.gameObject); payByMobileButton = null;
  }

  void OnDestroy()
  {
    ShopIAP.onStateChanged -= _onIAPStateChanged;
  }

  void Update()
  {
    if (Sale.instance.isSaleOn)
    {
      TimeSpan timeSpan = Sale.instance.timeRemaining;

      // Days are folded into hours, so 1 day, 2 h, 3 min and 4 s formats as 26:03:04.
      int hrs = timeSpan.Hours + timeSpan.Days * 24;
      int min = timeSpan.Minutes;
      int sec = timeSpan.Seconds;

      string timeString = string.Format("{0:00}:{1:00}:{2:00}", hrs, min, sec);

      UIHelper.SetText(spannersSaleText, Text.Get("sale_ends_in", timeString));
    }
  }

  public override void Show()
  {
    base.Show();

    // Refresh runs first so the RemoveAds lock is set before SetElementsDisabled, which skips
    // locked buttons.
    Refresh();

    SetElementsDisabled(!ShopIAP.instance.productsAvailable);
  }

  public override void Refresh()
  {
    base.Refresh();

    //
    // Special, remove ads.
    // Change the button touch availability and hide the cost.
    //

    Element removeAdsElem = _elements.FindFirstOrDefault(e => e.isPayByMobile == false && e.item != null && e.item.id.IsSameAs("RemoveAds"));

    // Ads still on, allow the button.
    if (PersistentData.misc.adsEnabled)
    {
      // While ads are enabled the RemoveAds button is unlocked with a white label and visible
      // cost. Otherwise it is locked, grayed and its cost hidden, and SetElementsDisabled leaves
      // it alone.
      removeAdsElem.button.isLocked = false;
      UIHelper.SetColor(removeAdsElem.overlay.itemLabel, Color.white);
      removeAdsElem.overlay.costLabel.visible = true;
    }
    // No ads, allow nothing.
    else
    {
      removeAdsElem.button.isLocked = true;
      UIHelper.SetColor(removeAdsElem.overlay.itemLabel, Color.gray);
      removeAdsElem.overlay.costLabel.visible = false;
    }

    //
    // Spanners
    // Reset their heights then see if we need to tweak it for sale.
    //

    bool isSaleOn = Sale.instance.isSaleOn;

    int count = 0;
    for (int i = 0; i < _elements.Count; ++i)
    {
      Element element = _elements[i];

      // Spanner buttons are identified by having spannersRoot as parent; other sections are not
      // moved.
      if (element.button.parent == spannersRoot)
      {
        // Starting from the recorded localY each time keeps the 60 offset from accumulating: a
        // button recorded at -240 goes to -300 during a sale and back to -240 after it.
        float yOff = element.localY;

        if (isSaleOn)
        {
          // If there's a sale then need to adjust the item heights.
          yOff -= 60.0f;
        }

        element.button.transform.SetLocalPositionY(yOff);
        count++;
      }
    }

    spannersSaleText.gameObject.SetActive(isSaleOn);
  }

  void SetElementsDisabled(bool disabled)
  {
    // Locked buttons are skipped, leaving their isDisabled value unchanged.
    if (_elementsDisabled != disabled)
    {
      for (int i = 0; i < _elements.Count; ++i)
      {
        Element e = _elements[i];

        // Only change if not locked.
        if (e.button.isLocked == false)
        {
          e.button.isDisabled = disabled;
        }
      }

      _elementsDisabled = disabled;
    }
  }

  //--------------------------------------------------------------------------------
  // EVENTS

  void OnButton(ConfigData_Shop_Category category, ConfigData_Shop_Item item, bool isPayByMobile = false)
  {
    // The id is read before the callback is built, because the callback runs later when the
    // purchase flow reports its result.
    ShopCategoryId categoryId = category.id;

    // Items without the iap flag produce no action.
    if (item.iap)
    {
      Action<bool> onPurchaseCompleted = delegate (bool result)
      {
        if (result)
        {
          if (categoryId == ShopCategoryId.Nuts)
          {
            // Nuts are granted at the configured quantity; spanners go through Sale.AdjustQuantity
            // first, so a sale can change the amount.
            Currency.instance.IncreaseBy(CurrencyType.Nuts, item.quantity);
          }
          else if (categoryId == ShopCategoryId.Spanners)
          {
            int quantity = item.quantity;

            // Increase if sale is on.
            Sale.instance.AdjustQuantity(CurrencyType.Spanners, ref quantity);

            Currency.instance.IncreaseBy(CurrencyType.Spanners, quantity);
          }
          else if (categoryId == ShopCategoryId.BankSpecial)
          {
            if (item.id.IsSameAs("RemoveAds"))
            {
              PersistentData.misc.adsEnabled = false;
            }
            else if (item.id.IsSameAs("FreeStuff"))
            {
              Analytics.instance.GetFreeStuffOpened();
            }
          }

          // Refresh re-evaluates the RemoveAds lock after the ads flag may just have changed.
          this.Refresh();

          // No timer, save immediately.
          PersistentData.instance.Save(true);
        }

        // onIAP also fires for failed purchases, with result false.
        if (onIAP != null)
          onIAP(category, item, result);
      };

      //
      // Payments
      //

      string iapProduct = item.product;
      IAP.Product product = ShopIAP.instance.FindProduct(iapProduct);
      // If the product is not in the IAP cache, no purchase starts and neither the callback nor
      // onIAP runs.
      if (product != null)
      {
        IAPHelper.PurchaseAndShowPopup(product, onPurchaseCompleted);
      }
    }
  }

  //--------------------------------------------------------------------------------
  // DEV

  [ContextMenu("Refresh")]
  void DevRefresh()
  {
    // Lets Refresh be triggered from the Unity inspector's context menu.
    this.Refresh();
  }
}
