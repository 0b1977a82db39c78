/*
 * Runs a share panel with Facebook, Twitter and Everyplay buttons. Each button can carry a nut or
 * spanner reward badge. ShowRewards turns the badges on or off and picks nut or spanner for each
 * one. Pressing a button raises its static event and locks the button. If the button's badge was
 * showing, the press also hides the badge and marks that reward as earnable. A Facebook reward is
 * paid only when a dialog reports a post id, and a Twitter reward only when the post succeeds.
 * UITab_Message_Show unlocks the buttons, hides the badges and clears every pending reward. It
 * also shows either the Everyplay extension or the title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SocialBrag : MyMonoBehaviour
{
    /// <summary>
    /// Assigned in each Awake, so it holds the most recently awoken instance.
    /// </summary>
    private static SocialBrag _instance;

    public static SocialBrag instance
    {
        get
        {
            return _instance;
        }
    }

    public static System.Action onFacebookButton;
    public static System.Action onTwitterButton;
    public static System.Action onEveryplayButton;

    public SpriteMeshGlyphExt title;
    public Button facebookButton;
    public Button twitterButton;
    public GameObject everyplayExtension;
    public Button everyplayButton;

    private SocialBragReward facebookBragReward;
    private SocialBragReward twitterBragReward;
    private SocialBragReward everyplayBragReward;

    private Task _twitterTask;
    /// <summary>
    /// Shared between the Twitter coroutine and its callbacks. It is null while waiting, then holds
    /// the success flag of the latest log-in or post.
    /// </summary>
    private bool? _result;

    /// <summary>
    /// Each flag marks a reward earned by a press while its badge was showing. The Give methods
    /// clear the flags, so one press pays at most once.
    /// </summary>
    private bool _canGiveFacebookReward;
    private bool _canGiveTwitterReward;
    private bool _canGiveEveryplayReward;
    private bool _isEveryplaySupported;

    protected override void Awake()
    {
        base.Awake();

        _instance = this;

        // Each button must have a SocialBragReward among its children; all three are looked up
        // once here.
        this.facebookBragReward = this.facebookButton.GetComponentInChildren<SocialBragReward>();
        this.twitterBragReward = this.twitterButton.GetComponentInChildren<SocialBragReward>();
        this.everyplayBragReward = this.everyplayButton.GetComponentInChildren<SocialBragReward>();
    }

    private void Start()
    {
        this.facebookButton.onTouchEnded += this.OnFacebookButton;
        this.twitterButton.onTouchEnded += this.OnTwitterButton;
        this.everyplayButton.onTouchEnded += this.OnEveryplayButton;
        FacebookManager.shareDialogFailedEvent += this.OnShareDialogFailed;
        FacebookManager.shareDialogSucceededEvent += this.OnShareDialogSucceeded;
        FacebookManager.dialogFailedEvent += this.OnShareDialogFailed;
        FacebookManager.dialogCompletedWithUrlEvent += this.OnShareDialogSucceeded;
    }

    private void OnDestroy()
    {
        FacebookManager.shareDialogFailedEvent -= this.OnShareDialogFailed;
        FacebookManager.shareDialogSucceededEvent -= this.OnShareDialogSucceeded;
        FacebookManager.dialogFailedEvent -= this.OnShareDialogFailed;
        FacebookManager.dialogCompletedWithUrlEvent -= this.OnShareDialogSucceeded;
    }

    public void ShowRewards(bool show)
    {
        this.facebookBragReward.gameObject.SetActive(show);
        this.twitterBragReward.gameObject.SetActive(show);
        // The Everyplay badge appears only when show is true and Everyplay is supported.
        this.everyplayBragReward.gameObject.SetActive(show && _isEveryplaySupported);

        if (show)
        {
            // When both Facebook icons are visible, Facebook gets the spanner and Twitter the nut.
            // Otherwise both flip, so repeated shows alternate. For example, Facebook nut with
            // Twitter spanner becomes Facebook spanner with Twitter nut.
            if (this.facebookBragReward.nut.visible && this.facebookBragReward.spanner.visible)
            {
                // both nuts so keep the rest as is
                this.facebookBragReward.nut.visible = false;
                this.twitterBragReward.nut.visible = true;
            }
            else
            {
                this.facebookBragReward.nut.visible = !this.facebookBragReward.nut.visible;
                this.twitterBragReward.nut.visible = !this.twitterBragReward.nut.visible;
            }
            // Spanner visibility is set to the inverse of nut, which leaves each badge with
            // exactly one icon.
            this.facebookBragReward.spanner.visible = !this.facebookBragReward.nut.visible;
            this.twitterBragReward.spanner.visible = !this.twitterBragReward.nut.visible;

            int nutReward = Config.misc.socialBragNutReward;
            int spannerReward = Config.misc.socialBragSpannerReward;

            // The badge text is a plus sign followed by the configured reward for whichever icon
            // is visible.
            UIHelper.SetText(this.facebookBragReward.text, "+{0}", this.facebookBragReward.nut.visible ? nutReward : spannerReward );
            UIHelper.SetText(this.twitterBragReward.text, "+{0}", this.twitterBragReward.nut.visible ? nutReward : spannerReward );

            if ( _isEveryplaySupported )
            {
                // When both Everyplay icons are visible, Everyplay copies Twitter's choice;
                // otherwise it flips on each show.
                if (this.everyplayBragReward.nut.visible && this.everyplayBragReward.spanner.visible)
                {
                    // both nuts so keep the rest as is
                    this.everyplayBragReward.nut.visible = this.twitterBragReward.nut.visible;
                }
                else
                {
                    this.everyplayBragReward.nut.visible = !this.everyplayBragReward.nut.visible;
                }
                this.everyplayBragReward.spanner.visible = !this.everyplayBragReward.nut.visible;

                nutReward = Config.misc.socialBragNutReward;
                spannerReward = Config.misc.socialBragSpannerReward;

                UIHelper.SetText(this.everyplayBragReward.text, "+{0}", this.everyplayBragReward.nut.visible ? nutReward : spannerReward );
            }
        }
    }

    #region Handlers
    private void OnFacebookButton(Button button, MyTouch touch)
    {
        if (onFacebookButton != null)
        {
            onFacebookButton();
        }

        // Stays locked until the next UITab_Message_Show, so each share button responds once per
        // showing.
        this.facebookButton.isLocked = true;

        // True only while a ShowRewards(true) left the badge on and the panel is visible, so a
        // press without a visible badge earns nothing.
        if (this.facebookBragReward.gameObject.activeInHierarchy)
        {
            this.facebookBragReward.gameObject.SetActive(false);
            this._canGiveFacebookReward = true;
        }

        string socialString = Text.Get("fb_post", CurrentGame.instance.points);

        var useApi = true;

        if (useApi)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("link", Config.misc.facebookLinkUrl);
            dic.Add("name", socialString);

            // The dialog's title and description come from localized text, and the description
            // includes the run's points.
            var data = new Dictionary<string, string>() {
                    { "link", Config.misc.facebookLinkUrl },
                    { "name", Text.Get("fb_post_title") },
                    { "picture", "http://game-assets.example/Icon512_rounded.png" },
                    { "description", Text.Get("fb_post_desc", CurrentGame.instance.points) }
                };
            FacebookAndroid.showDialog("stream.publish", data);
            dic.Clear();
        }
    }

    private void OnTwitterButton(Button button, MyTouch touch)
    {
        if (onTwitterButton != null)
        {
            onTwitterButton();
        }

        this.twitterButton.isLocked = true;

        if (this.twitterBragReward.gameObject.activeInHierarchy)
        {
            this.twitterBragReward.gameObject.SetActive(false);
            this._canGiveTwitterReward = true;
        }

        string twitterFormat = Text.Get("twitter_post", CurrentGame.instance.points);

        var useApi = true;

        if (useApi)
        {
            // Only one Twitter task runs at a time. The completion callback clears _twitterTask,
            // and any press while a task is running starts nothing.
            if (_twitterTask == null)
            {
                _twitterTask = Task.Create(this.TwitterSilentPostCR(twitterFormat));
                _twitterTask.Run(state => { this._twitterTask = null; });
            }
        }
    }


    /// <summary>
    /// Logs in first if needed, waiting frame by frame for the callback to set _result. A log-in
    /// that fails or never starts ends the coroutine without posting. The post then waits the same
    /// way, and TwitterPost sets _result and pays the reward.
    /// </summary>
    private IEnumerator TwitterSilentPostCR(string message)
    {
        this._result = null;
        if (!TWManager.system.IsLoggedIn())
        {
            bool logInStarted = TWManager.system.LogIn((success, data) =>
            {
                this._result = success;
            });
            if (!logInStarted)
            {
                yield break;
            }
            while (!this._result.HasValue)
            {
                yield return null;
            }
            if (!this._result.Value)
            {
                yield break;
            }
        }

        // Cleared before posting so that the wait below sees only the post's result, not the
        // earlier log-in's.
        this._result = null;
        bool postStarted = TWManager.system.Post(message, this.TwitterPost);
        if (!postStarted)
        {
            yield break;
        }
        while (!this._result.HasValue)
        {
            yield return null;
        }
        if (!this._result.Value)
        {
            yield break;
        }
    }

    /// <summary>
    /// Callback for the post. On success it pays the Twitter reward, but only if the badge was
    /// showing when the button was pressed.
    /// </summary>
    private void TwitterPost(bool success, string s)
    {
        this._result = success;

        if (success && this._canGiveTwitterReward)
        {
            this.GiveTwitterReward();
        }
    }


    private void OnEveryplayButton(Button button, MyTouch touch)
    {
        if (onEveryplayButton != null)
        {
            onEveryplayButton();
        }

        this.everyplayButton.isLocked = true;

        if (this.everyplayBragReward.gameObject.activeInHierarchy)
        {
            this.everyplayBragReward.gameObject.SetActive(false);
            this._canGiveEveryplayReward = true;
        }
    }
    #endregion

    #region Notifications
    void Paint()
    {
    }

    void UITab_Message_Show()
    {
        // Reset on every show, so locks and earned rewards from a previous showing never carry
        // over.
        facebookButton.isLocked = false;
        twitterButton.isLocked = false;
        everyplayButton.isLocked = false;
        this.facebookBragReward.gameObject.SetActive(false);
        this.twitterBragReward.gameObject.SetActive(false);
        this.everyplayBragReward.gameObject.SetActive(false);
        _canGiveFacebookReward = false;
        _canGiveTwitterReward = false;
        _canGiveEveryplayReward = false;

        if ( _isEveryplaySupported )
        {
            everyplayExtension.gameObject.SetActive(true);
            title.visible = false;
        }
        else
        {
            everyplayExtension.gameObject.SetActive(false);
            title.visible = true;
        }

        Paint();
    }

    void UITab_Message_Refresh()
    {
        Paint();
    }


    private void GiveFacebookReward()
    {
        this.GiveReward(this.facebookBragReward.nut.visible);
        this._canGiveFacebookReward = false;
    }

    private void GiveTwitterReward()
    {
        this.GiveReward(this.twitterBragReward.nut.visible);
        this._canGiveTwitterReward = false;
    }

    private void GiveEveryplayReward()
    {
        this.GiveReward(this.everyplayBragReward.nut.visible);
        this._canGiveEveryplayReward = false;
    }

    /// <summary>
    /// Pays either nuts or spanners, using the configured amounts. Only spanners raise a
    /// notification. Persistent data is saved after either.
    /// </summary>
    private void GiveReward(bool isNuts)
    {
        var nuts = Config.misc.socialBragNutReward;
        var spanners = Config.misc.socialBragSpannerReward;
        Currency.instance.IncreaseBy((isNuts) ? CurrencyType.Nuts : CurrencyType.Spanners, (isNuts) ? nuts : spanners);
        if (!isNuts)
        {
            NotificationHelper.Spanners(spanners);
        }
        PersistentData.instance.Save(true);
    }

    private void OnShareDialogFailed ( Prime31.P31Error error )
    {
        Debug.Log("Social Share Failed");
    }

    private void OnShareDialogSucceeded ( Dictionary<string,object> dic )
    {
        Debug.Log("Social Share success" + dic);
        Prime31.Utils.logObject(dic);
        // The reward requires a postId key; a success payload without one pays nothing.
        if (dic.ContainsKey("postId"))
        {
            if (this._canGiveFacebookReward)
            {
                this.GiveFacebookReward();
            }
        }
    }

    private void OnShareDialogSucceeded ( string url )
    {
        Debug.Log("Social Share success" + url);
        Prime31.Utils.logObject(url);
        // The URL form of the success event pays the reward only when the URL contains post_id.
        if (url.Contains("post_id"))
        {
            if (this._canGiveFacebookReward)
            {
                this.GiveFacebookReward();
            }
        }
    }

    private void OnEveryplayUploadStarted()
    {
        // Pays the Everyplay reward only if a press with the badge showing earned it.
        if (this._canGiveEveryplayReward)
        {
            this.GiveEveryplayReward();
        }
    }

    private void OnEveryplayUploadCompleted()
    {
    }

    #endregion
}
