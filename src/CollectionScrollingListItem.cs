/*
 * A list row for one collection pack of three items, showing which items are owned and whether the
 * pack's reward can be collected. SetPack binds the pack and its artwork, and Refresh reads
 * ownership from Collection. The collect button raises the static onCollectReward and then
 * refreshes. The button is disabled while the list is being dragged.
 */
using UnityEngine;

public class CollectionScrollingListItem : ScrollingListItem
{
    public static System.Action<CollectionScrollingListItem> onCollectReward;

    public SpriteMeshGlyphExt packNameText;
    public SpriteMeshAtlasExt[] ownedIcons;
    public SpriteMeshAtlasExt[] notOwnedIcons;
    public SpriteMeshAtlasExt rewardIcon;
    public SpriteMeshAtlasExt completeIcon;
    public Button collectButton;
    public GameObject sumIcons;

    public ConfigData_Collection_Pack pack
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();
        collectButton.onTouchEnded += OnCollectButton;
    }

    public override float GetSize()
    {
        // Every row reports the same fixed size.
        return 380;
    }

    public override void OnDragListBegan()
    {
        collectButton.isDisabled = true;
    }

    public override void OnDragListEnded()
    {
        collectButton.isDisabled = false;
    }

    public override void Refresh()
    {
        // Exactly three items are read, so the icon arrays and the pack's item list need at least
        // three entries each.
        for (int i = 0; i < 3; ++i)
        {
            bool owned = Collection.instance.IsItemInPackOwned(pack, i);
            ownedIcons[i].gameObject.SetActive(owned);
            notOwnedIcons[i].gameObject.SetActive(!owned);
        }

        int numOwned = Collection.instance.GetNumOwnedItemsInPack(pack);
        // With all three owned, the reward and collect button show until the reward is collected,
        // and then the complete icon replaces them; with fewer owned, the reward and sum icons
        // show but nothing can be collected.
        if (numOwned == 3)
        {
            bool rewardAvailable = Collection.instance.CanCollectRewardForPack(pack);
            collectButton.gameObject.SetActive(rewardAvailable);
            rewardIcon.gameObject.SetActive(rewardAvailable);
            completeIcon.gameObject.SetActive(!rewardAvailable);
            sumIcons.gameObject.SetActive(rewardAvailable);
        }
        else
        {
            collectButton.gameObject.SetActive(false);
            rewardIcon.gameObject.SetActive(true);
            completeIcon.gameObject.SetActive(false);
            sumIcons.gameObject.SetActive(true);
        }
    }

    public void SetPack(ConfigData_Collection_Pack pack)
    {
        this.pack = pack;
        UIHelper.SetText(packNameText, Text.Get(pack.name));

        for (int i = 0; i < 3; i++)
        {
            var item = pack.itemList[i];
            UIHelper.SetElement(ownedIcons[i], item.id);

            // Coming-soon items keep the not-owned artwork already on the sprite.
            if (!Collection.instance.IsItemInPackComingSoon(pack, i))
            {
                UIHelper.SetElement(notOwnedIcons[i], item.id);
            }
        }

        string rewardIconElement = Collection.instance.GetGfxElementNameForReward(pack.rewardType);
        UIHelper.SetElement(rewardIcon, rewardIconElement);
    }

    void OnCollectButton(Button button, MyTouch touch)
    {
        // Refresh runs after the subscribers, so a collection they record shows straight away.
        if (onCollectReward != null) onCollectReward(this);
        Refresh();
    }

    void UITab_Message_Show()
    {
    }
}
