/// <summary>
/// Drives the alert badge on the Me screen's collection nav button. Awake subscribes to four
/// events: car ownership, driver ownership, reward collection and tab shows. OnDestroy removes each
/// of these subscriptions. Start looks up the collection button and tab, so alert updates rely on
/// Start having run. Ownership events force the badge on. Showing the screen, showing the
/// collection tab or collecting a reward recompute the badge from the number of packs with rewards
/// to collect. Every event except a tab show is ignored unless this is the current screen.
/// </summary>
public class MeScreen : UIScreen
{
    private NavButton collectionButton;
    private UITab collectionTab;

    protected override void Awake()
    {
        base.Awake();

        Garage.onSetCarOwned += this.OnSetCarOwned;
        Garage.onSetDriverOwned += this.OnSetDriverOwned;
        CollectionTab.onRewardCollected += this.OnRewardCollected;
        UITab.onShowTab += this.OnShowTab;
    }

    void OnDestroy()
    {
        Garage.onSetCarOwned -= this.OnSetCarOwned;
        Garage.onSetDriverOwned -= this.OnSetDriverOwned;
        CollectionTab.onRewardCollected -= this.OnRewardCollected;
        UITab.onShowTab -= this.OnShowTab;
    }

    protected override void Start()
    {
        base.Start();
        this.collectionButton = base.navButtonGroup.GetButton(UI.Id.Collection);
        this.collectionTab = base.tabGroup.GetTab(UI.Id.Collection);
    }

    public override void Show(UI.Id? tab, System.Action onCompleted)
    {
        base.Show(tab, onCompleted);
    }

    protected override void OnShow(UI.Id? tab)
    {
        this.UpdateCollectionAlert();
    }

    /// <summary>
    /// forceOn skips the reward count. The badge is hidden when there is nothing to show. It is
    /// switched on and sent StartAnim only when it was inactive, so repeated calls do not restart
    /// its animation.
    /// </summary>
    private void UpdateCollectionAlert(bool forceOn = false)
    {
        NavButtonAlert alert = this.collectionButton.alert;

        bool show = false;

        if (forceOn)
        {
            show = true;
        }
        else
        {
            int numRewards = Collection.instance.GetNumPacksWithRewardToCollect();
            show = numRewards > 0;
        }

        if (!show)
        {
            alert.gameObject.SetActive(false);
        }
        else if (!alert.gameObject.activeSelf)
        {
            alert.gameObject.SetActive(true);
            alert.SendMessage("StartAnim");
        }
    }

    private void OnSetCarOwned(PlayerCarId id)
    {
        if (UI.instance.currentScreen != this)
        {
            return;
        }

        this.UpdateCollectionAlert(forceOn: true);
    }

    private void OnSetDriverOwned(PlayerCarDriverId id)
    {
        if (UI.instance.currentScreen != this)
        {
            return;
        }

        this.UpdateCollectionAlert(forceOn: true);
    }

    private void OnRewardCollected(ConfigData_Collection_Pack pack)
    {
        if (UI.instance.currentScreen != this)
        {
            return;
        }

        this.UpdateCollectionAlert();
    }

    private void OnShowTab(UITab tab)
    {
        if (tab == this.collectionTab)
        {
            this.UpdateCollectionAlert();
        }
    }
}
