/*
 * Fills a scrolling list with one item per configured collection pack, cloned from a template.
 * Each Show refreshes the list and scrolls to the pack most worth looking at. Collecting a reward
 * records the pack id on disk, then grants the reward by type and saves. It raises
 * onRewardCollected and shows the reward popup. After that popup it scrolls again to the next
 * relevant pack.
 */
using UnityEngine;
using System;

public class CollectionTab : UITab
{
  /// <summary>
  /// Raised after a pack's reward has been granted and saved.
  /// </summary>
  public static Action<ConfigData_Collection_Pack> onRewardCollected;

  //--------------------------------------------------------------------------------
  // INSPECTOR

  public CollectionScrollingListItem scrollingListItem;

  //--------------------------------------------------------------------------------
  // PRIVATE

  CollectionScrollingList _scrollingList;

  //--------------------------------------------------------------------------------
  // OVERRIDES / EVENTS

  protected override void Awake()
  {
    base.Awake();

    // Found in Awake so Start and Refresh can use it.
    _scrollingList = GetComponentInChildren<CollectionScrollingList>();
  }

  protected override void Start()
  {
    base.Start();

    // One list item per pack, in config order.
    for (int i = 0, n = Config.collection.packList.Count; i < n; ++i)
    {
      ConfigData_Collection_Pack pack = Config.collection.packList[i];
      var item = scrollingListItem.Clone();

      item.SetPack(pack);

      _scrollingList.Add(item);
    }

    Destroy(scrollingListItem.gameObject);
    scrollingListItem = null;

    //
    // Listen for things.
    //

    CollectionScrollingListItem.onCollectReward += OnCollectReward;

    //
    // Setup.
    //

    _scrollingList.Refresh();
  }

  void OnDestroy()
  {
    CollectionScrollingListItem.onCollectReward -= OnCollectReward;
  }

  public override void Show()
  {
    base.Show();

    Refresh();

    // Runs after Refresh so the search reads current button and icon visibility.
    GoToMostRelevantListItem();
  }

  public override void Refresh()
  {
    base.Refresh();

    _scrollingList.Refresh();
  }

  void GoToMostRelevantListItem()
  {
    CollectionScrollingListItem item;

    // See if we can find one with reward to collect first.
    item = GetFirstListItemWithRewardToCollect();

    // If not, find with just 1 not-found member.
    if (item == null)
    {
      // Packs with one missing piece are preferred over those with two; packs with none or three
      // missing are never targeted.
      item = GetFirstIncompleteListItem(1);
    }

    // If not, find with 2 not found members.
    if (item == null)
    {
      item = GetFirstIncompleteListItem(2);
    }

    // If we have one, go to it.
    if (item != null)
    {
      _scrollingList.GoTo(item);
    }
  }

  CollectionScrollingListItem GetFirstListItemWithRewardToCollect()
  {
    int numItems = _scrollingList.GetNumItems();
    for (int i = 0; i < numItems; ++i)
    {
      CollectionScrollingListItem item = _scrollingList.GetItem(i);
      // An active collect button marks a pack whose reward is ready.
      if (item.collectButton.gameObject.activeInHierarchy)
      {
        return item;
      }
    }
    return null;
  }

  CollectionScrollingListItem GetFirstIncompleteListItem(int numNotOwned)
  {
    int numItems = _scrollingList.GetNumItems();
    for (int i = 0; i < numItems; ++i)
    {
      CollectionScrollingListItem item = _scrollingList.GetItem(i);

      int countNotOwned = 0;

      // Counts active notOwnedIcons among the first three; the count must equal numNotOwned
      // exactly, so asking for 1 skips a pack with 2 missing.
      for (int j = 0; j < 3; ++j)
      {
        if (item.notOwnedIcons[j].gameObject.activeInHierarchy)
        {
          countNotOwned++;
        }
      }

      if (countNotOwned == numNotOwned)
      {
        return item;
      }
    }

    return null;
  }

  //--------------------------------------------------------------------------------
  // EVENTS

  void OnCollectReward(CollectionScrollingListItem item)
  {
    ConfigData_Collection_Pack pack = item.pack;

    Collection.SaveData saveData = MySingletonMonoBehaviour<Collection>.instance.saveData;
    System.Collections.Generic.List<int> rewardedPackIds = saveData.rewardedIds;
    // The pack id is recorded and written to disk before the reward is granted.
    rewardedPackIds.Add(pack.id);
    MySingletonMonoBehaviour<PP>.instance.SaveObject(saveData);
    MySingletonMonoBehaviour<PP>.instance.WriteToDisk();

    // Reward types not listed grant nothing; only spanner rewards show a notification.
    switch (pack.rewardType)
    {
      case Collection.RewardType.Spannersx3:
        Currency.instance.IncreaseBy(CurrencyType.Spanners, 3);
        NotificationHelper.Spanners(3);
        break;
      case Collection.RewardType.Spannersx5:
        Currency.instance.IncreaseBy(CurrencyType.Spanners, 5);
        NotificationHelper.Spanners(5);
        break;
      case Collection.RewardType.IncrementMultiplierBy1:
        Multiplier.instance.Increment(1);
        break;
      case Collection.RewardType.IncrementMultiplierBy3:
        Multiplier.instance.Increment(3);
        break;
      case Collection.RewardType.IncrementMultiplierBy5:
        Multiplier.instance.Increment(5);
        break;
      case Collection.RewardType.IndestructiblePickupsx3:
        BoostsManager.instance.IncreaseCount(BoostType.IndestructableCar, 3);
        break;
      case Collection.RewardType.IndestructiblePickupsx10:
        BoostsManager.instance.IncreaseCount(BoostType.IndestructableCar, 10);
        break;
    }

    PersistentData.instance.Save(true);

    if (onRewardCollected != null)
      onRewardCollected(pack);

    // The rescroll waits for the reward popup's completion callback, then 5 more frames.
    MySingletonMonoBehaviour<CollectionReward>.instance.Show(pack.rewardType, delegate
    {
      // We want to wait a def frame first so order of operations are:
      //   collection reward anim     <-
      //   scrolling list content move
      //   scrolling list scroll to new position
      StartCoroutine(Toolbox.Coroutines.WaitForFramesThenDoAction(5, () => GoToMostRelevantListItem()));
    });
  }

  //--------------------------------------------------------------------------------
  // DEV

  [ContextMenu("Refresh")]
  void DevRefresh()
  {
    this.Refresh();
  }
}
