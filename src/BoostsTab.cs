/*
 * Builds the boosts shop as a vertical list cloned from a heading template and an item template.
 * BoostsSpecial items come first with no heading, then SingleUse and Powerups each under a
 * heading. RepositionElements lays the list out by each element's height and reruns whenever an
 * item opens or closes. Touching an item opens it and closes another open one. A purchase goes
 * through IAP for specials and through nuts for single-use boosts and powerup upgrades. When nuts
 * are short, a call-to-action popup can still grant the item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoostsTab : UITab
{
  /// <summary>
  /// Raised after a BoostsSpecial purchase attempt, with its result.
  /// </summary>
  public static Action<ConfigData_Shop_Category, ConfigData_Shop_Item, bool> onIAP;
  /// <summary>
  /// Raised after a nut-priced single-use boost or powerup level has been granted, with the nut
  /// cost.
  /// </summary>
  public static Action<BoostType, CurrencyType, int> onBuySingleUseItem;
  public static Action<PowerupType, CurrencyType, int> onBuyPowerupItem;

  //--------------------------------------------------------------------------------
  // INSPECTOR

  public Transform elementsParent;
  /// <summary>
  /// Templates for headings and items; Start destroys them once the list is built.
  /// </summary>
  public BoostsTabHeading headingToClone;
  public BoostsTabItem itemToClone;

  //--------------------------------------------------------------------------------
  // PRIVATE

  List<BoostsTabElement> _elements;
  /// <summary>
  /// Last value applied by SetElementsDisabled, so repeated calls with the same value do nothing.
  /// </summary>
  bool _elementsDisabled = false;
  /// <summary>
  /// Stored so OnDestroy can remove the same delegates from the static BoostsTabItem events.
  /// </summary>
  Action<BoostsTabItem, float> _onOpening, _onClosing;
  Action<ShopIAPCacheState> _onIAPStateChanged;

  //--------------------------------------------------------------------------------
  // UNITY

  protected override void Awake()
  {
    base.Awake();

    // Created in Awake, before Start fills it.
    _elements = new List<BoostsTabElement>(16);
  }

  protected override void Start()
  {
    base.Start();

    //
    // Populate my elements list with shop data.
    // Headings are created using the category data.
    // Items are created using the category and item data.
    // Specials at the top, then single use boosts, then powerups.
    //

    BoostsTabElement element;

    ShopCategoryId categoryId;
    ConfigData_Shop_Category category;
    List<ConfigData_Shop_Item> items;
    ConfigData_Shop_Item item;

    categoryId = ShopCategoryId.BoostsSpecial;
    category = Shop.instance.GetCategory(categoryId);
    items = Shop.instance.GetCategoryItems(categoryId);

    // BoostsSpecial items get no heading, unlike the two later categories.
    for (int i = 0; i < items.Count; ++i)
    {
      item = items[i];
      element = CreateItem(category, item);
      _elements.Add(element);
    }

    categoryId = ShopCategoryId.SingleUse;
    category = Shop.instance.GetCategory(categoryId);
    items = Shop.instance.GetCategoryItems(categoryId);
    // Each heading is added before its items, so list order is also the top-to-bottom layout order
    // RepositionElements uses.
    element = CreateHeading(category);
    _elements.Add(element);

    for (int i = 0; i < items.Count; ++i)
    {
      item = items[i];
      element = CreateItem(category, item);
      _elements.Add(element);
    }

    categoryId = ShopCategoryId.Powerups;
    category = Shop.instance.GetCategory(categoryId);
    items = Shop.instance.GetCategoryItems(categoryId);
    element = CreateHeading(category);
    _elements.Add(element);

    for (int i = 0; i < items.Count; ++i)
    {
      item = items[i];
      element = CreateItem(category, item);
      _elements.Add(element);
    }

    //
    // Clear the clonables.
    //

    Destroy(headingToClone.gameObject);
    Destroy(itemToClone.gameObject);

    //
    // Listen for item events.
    //

    BoostsTabItem.onTouched += OnTouched;
    // These events are static, so every BoostsTabItem reports here; OnDestroy removes each
    // handler.
    BoostsTabItem.onBuyButtonPressed += OnBuyButtonPressed;
    BoostsTabItem.onPayByMobileButtonPressed += OnPayByMobileButtonPressed;
    BoostsTabItem.onStateChanged += OnStateChanged;
    // Opening or closing changes an item's height, so the whole list is laid out again.
    BoostsTabItem.onOpening += _onOpening = delegate (BoostsTabItem a, float b)
    {
      RepositionElements();
    };
    BoostsTabItem.onClosing += _onClosing = delegate (BoostsTabItem a, float b)
    {
      RepositionElements();
    };

    // Item buttons are disabled while dragging and always re-enabled on release, without checking
    // IAP availability.
    cameraScroller.onTouchMoving += delegate
    {
      SetElementsDisabled(true);
    };
    cameraScroller.onTouchFinished += delegate
    {
      SetElementsDisabled(false);
    };

    // If open when IAP products have been refreshed, refresh.
    ShopIAP.onStateChanged += _onIAPStateChanged = delegate(ShopIAPCacheState state)
    {
      if (state == ShopIAPCacheState.ProductsAvailable)
      {
        Refresh();
      }
    };
  }

  void OnDestroy()
  {
    BoostsTabItem.onTouched -= OnTouched;
    BoostsTabItem.onBuyButtonPressed -= OnBuyButtonPressed;
    BoostsTabItem.onPayByMobileButtonPressed -= OnPayByMobileButtonPressed;
    BoostsTabItem.onStateChanged -= OnStateChanged;
    BoostsTabItem.onOpening -= _onOpening;
    BoostsTabItem.onClosing -= _onClosing;
    ShopIAP.onStateChanged -= _onIAPStateChanged;
  }

  //--------------------------------------------------------------------------------
  // OVERRIDES / EVENTS

  public override void Show()
  {
    base.Show();

    Refresh();
  }

  public override void Refresh()
  {
    base.Refresh();

    // Clears any disable left over from a drag, then lays the list out again.
    SetElementsDisabled(false);
    RepositionElements();
  }

  //--------------------------------------------------------------------------------
  // PRIVATE

  void SetElementsDisabled(bool disabled)
  {
    if (_elementsDisabled != disabled)
    {
      for (int i = 0; i < _elements.Count; ++i)
      {
        // Headings have no buttons, so only BoostsTabItem elements are changed.
        BoostsTabItem item = _elements[i] as BoostsTabItem;

        if (item != null)
        {
          item.buttonsDisabled = disabled;
        }
      }

      _elementsDisabled = disabled;
    }
  }

  void RepositionElements()
  {
    // Each element is placed at the running y, which then drops by its height plus a 20 gap.
    // Heights 100 and 200 place elements at -40 and -160 and end y at -380, so the scroll min
    // becomes 620.
    float y = -40;
    for (int i = 0; i < _elements.Count; ++i)
    {
      BoostsTabElement element = _elements[i];
      element.localPositionY = y;
      y -= element.GetHeight();
      y -= 20;
    }

    cameraScroller.min = y + 1000;
  }

  void OnTouched(BoostsTabItem item)
  {
    // Close any open item.
    for (int i = 0; i < _elements.Count; ++i)
    {
      // Stops at the first other open item found and closes it before the touched item is toggled.
      BoostsTabItem obj = _elements[i] as BoostsTabItem;
      if ((obj != null) && (obj != item) && (obj.isOpen))
      {
        obj.Close();
        break;
      }
    }

    // Open if touched.
    if (item.isClosed)
    {
      // An item that is neither open nor closed, being mid-animation, is left as it is.
      item.Open();
    }
    // Close if touched.
    else if (item.isOpen)
    {
      item.Close();
    }
  }

  void OnStateChanged(BoostsTabItem item, BoostsTabItem.State fromState, BoostsTabItem.State toState)
  {
    // Global input is blocked while the item whose state changed is animating, and released once
    // it settles.
    if (item.isOpening || item.isClosing)
    {
      MyInput.instance.inputDisabled = true;
    }
    else
    {
      MyInput.instance.inputDisabled = false;
    }
  }

  //--------------------------------------------------------------------------------
  // EVENTS

  void OnPayByMobileButtonPressed(BoostsTabItem boostsTabItem)
  {
  }

  void OnBuyButtonPressed(BoostsTabItem boostsTabItem)
  {
    ConfigData_Shop_Category cat = boostsTabItem.shopDataCategory;
    ConfigData_Shop_Item item = boostsTabItem.shopDataItem;

    // Specials are bought with real money; any successful special purchase grants exactly one
    // NutDoubler boost.
    if (cat.id == ShopCategoryId.BoostsSpecial)
    {
      Action<bool> purchaseCompleted = delegate (bool result)
      {
        if (result)
        {
          BoostsManager.instance.IncreaseCount(BoostType.NutDoubler, 1);
          PersistentData.instance.Save(true);

          this.Refresh();
        }

        if (onIAP != null)
          onIAP(cat, item, result);
      };

      //
      // Payments
      //

      IAP.Product product = ShopIAP.instance.FindProduct(item.product);
      if (product != null)
      {
        IAPHelper.PurchaseAndShowPopup(product, purchaseCompleted);
      }
    }
    else if (cat.id == ShopCategoryId.SingleUse)
    {
      // The item id names the BoostType to grant.
      BoostType boostType = item.id.ParseEnum<BoostType>(true);
      int cost = item.cost;

      // Action once the player has successfully paid the cost.
      Action giveItem = delegate
      {
        BoostsManager.instance.IncreaseCount(boostType, 1);

        PersistentData.instance.Save(true);

        this.Refresh();

        if (onBuySingleUseItem != null)
          onBuySingleUseItem(boostType, CurrencyType.Nuts, cost);

        // Show the wonder box reward popup, if appropriate.
        if (boostType == BoostType.MysteryBox)
        {
          // MysteryBox purchases also open the reward popup straight away.
          MysteryBoxReward.instance.Show(1, 0);
        }
      };

      //
      // Can afford it.
      //

      if (Currency.instance.nuts >= cost)
      {
        // With enough nuts the cost is deducted first, then the item is granted.
        Currency.instance.DecreaseBy(CurrencyType.Nuts, cost);

        giveItem();
      }

      //
      // Don't have enough to afford the item.
      //

      else
      {
        // Otherwise the not-enough-currency popup is shown, and the item is granted only if it
        // reports success.
        CallToAction(cost, () => { giveItem(); });
      }
    }
    else if (cat.id == ShopCategoryId.Powerups)
    {
      PowerupType powerupType = item.id.ParseEnum<PowerupType>(true);
      // The purchase raises the powerup to its next level; the cost comes from that level's entry
      // in the powerup config.
      int? nextlevel = PowerupManager.instance.GetNextLevel(powerupType);

      int cost = Powerups.instance.GetPowerup(powerupType).levels[nextlevel.Value].cost;

      // Action once the player has successfully paid the cost.
      Action giveItem = delegate
      {
        PowerupManager.instance.SetLevel(powerupType, nextlevel.Value);

        PersistentData.instance.Save(true);

        this.Refresh();

        if (onBuyPowerupItem != null)
          onBuyPowerupItem(powerupType, CurrencyType.Nuts, cost);
      };

      //
      // Can afford it.
      //

      if (Currency.instance.nuts >= cost)
      {
        Currency.instance.DecreaseBy(CurrencyType.Nuts, cost);

        giveItem();
      }

      //
      // Don't have enough to afford the item.
      //

      else
      {
        CallToAction(cost, () => { giveItem(); });
      }
    }
  }

  //--------------------------------------------------------------------------------
  // BOOSTS TAB ELEMENTS

  BoostsTabHeading CreateHeading(ConfigData_Shop_Category shopDataCategory)
  {
    // Clones start at the origin; RepositionElements gives them their real Y.
    BoostsTabHeading heading = headingToClone.Clone(elementsParent, new Vector3(0, 0, 0));
    heading.shopDataCategory = shopDataCategory;
    heading.name = string.Format("Heading {0}", shopDataCategory.id);
    return heading;
  }

  BoostsTabItem CreateItem(ConfigData_Shop_Category shopDataCategory, ConfigData_Shop_Item shopDataItem)
  {
    BoostsTabItem item = itemToClone.Clone(elementsParent, new Vector3(0, 0, 0));
    item.shopDataCategory = shopDataCategory;
    item.shopDataItem = shopDataItem;
    // GameObject names follow "Item <category>-<item>", which identifies clones in the hierarchy.
    item.name = string.Format("Item {0}-{1}", shopDataCategory.id, shopDataItem.id);
    return item;
  }

  void CallToAction(int cost, Action onSuccess)
  {
    Action<bool> callback = delegate (bool result)
    {
      if (result)
      {
        onSuccess();
      }
    };
    // The callback only forwards a true result to onSuccess; on false nothing is granted.
    IAPHelper.NotEnoughCurrencyCTAPopup(CurrencyType.Nuts, cost, callback);
  }

  //--------------------------------------------------------------------------------
  // DEV

  [ContextMenu("Refresh")]
  void DevRefresh()
  {
    this.Refresh();
  }
}
