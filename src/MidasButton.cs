/*
 * Draws one row of the Midas reward tab, whose title, description and icons depend on its
 * ButtonType. Awake caches the child Button, and MidasTab subscribes its touch handlers to that
 * Button. Refresh is reached through the UITab_Message_Show and UITab_Message_Refresh handlers. It
 * reads the reward-given flags from PersistentData and the reward amounts from Config.midas, so a
 * claimed reward turns the row into a tick with the get label and the amount hidden.
 */
using UnityEngine;

public class MidasButton : MyMonoBehaviour
{
    public enum ButtonType
    {
        Rewards,
        Facebook,
        Twitter,
        Video
    }

	public ButtonType buttonType;
    public GameObject rhs;
    public SpriteMeshGlyphExt title;
    public SpriteMeshGlyphExt desc;
    public SpriteMeshGlyphExt get;
    public SpriteMeshGlyphExt reward;
    public SpriteMeshAtlasExt nutIcon;
    public SpriteMeshAtlasExt spannerIcon;
    public SpriteMeshAtlasExt questionMarkIcon;
    public SpriteMeshAtlasExt tickIcon;

    public Button button { get; private set; }

	protected override void Awake () 
    {
		base.Awake();
        // Needs a Button on this object or on a child; MidasTab.Start subscribes to this Button's
        // onTouchEnded.
        button = GetComponentInChildren<Button>();
    }

    private void Refresh()
    {
        // Both ids start empty, and the switch below sets them for every current ButtonType value
        // before they are looked up.
        string titleId = string.Empty;
        string descId = string.Empty;
        switch (buttonType)
        {
            case ButtonType.Rewards:
                titleId = "midas_rewards_title";
                descId = "midas_rewards_desc";
                break;
            case ButtonType.Facebook:
                titleId = "midas_facebook_title";
                // Once the Facebook reward is claimed, the description switches to the shared
                // received text; the Twitter and Video rows follow the same rule.
                descId = PersistentData.misc.midasFacebookRewardGiven ? "midas_reward_received" : "midas_facebook_desc";
                break;
            case ButtonType.Twitter:
                titleId = "midas_twitter_title";
                descId = PersistentData.misc.midasTwitterRewardGiven ? "midas_reward_received" : "midas_twitter_desc";
                break;
            case ButtonType.Video:
				// When no video link is configured, the whole row is hidden and Refresh returns
				// before setting any text or icons; MidasTab.OnVideoButton checks the same
				// setting.
				if(string.IsNullOrEmpty(Config.midas.videoUrl))
				{
					this.gameObject.SetActive(false);
					return;
				}
                titleId = "midas_video_title";
                descId = PersistentData.misc.midasVideoRewardGiven ? "midas_reward_received" : "midas_video_desc";
                break;
        }
        UIHelper.SetText(title, Text.Get(titleId));
        UIHelper.SetText(desc, Text.Get(descId));        

        // This second pass sets which icons and labels are visible. The Rewards row shows only the
        // question mark. Each reward row shows a tick once claimed, and before that its currency
        // icon, the get label and the amount.
        switch (buttonType)
        {
            case ButtonType.Rewards:
                {
                    questionMarkIcon.visible = true;
                    tickIcon.visible = false;
                    nutIcon.visible = false;
                    spannerIcon.visible = false;
                    get.visible = false;
                    reward.visible = false;
                }
                break;
            case ButtonType.Facebook:
                {
                    questionMarkIcon.visible = false;
                    spannerIcon.visible = false;
                    if (PersistentData.misc.midasFacebookRewardGiven)
                    {
                        tickIcon.visible = true;
                        nutIcon.visible = false;
                        get.visible = false;
                        reward.visible = false;
                    }
                    else
                    {
                        tickIcon.visible = false;
                        nutIcon.visible = true;
                        get.visible = true;
                        reward.visible = true;
                        // Shows the configured amount with an x prefix; for example, facebookNuts
                        // of 500 gives "x500".
                        UIHelper.SetText(reward, "x{0}", Config.midas.facebookNuts);
                    }
                }
                break;
            case ButtonType.Twitter:
                {
                    questionMarkIcon.visible = false;
                    spannerIcon.visible = false;
                    if (PersistentData.misc.midasTwitterRewardGiven)
                    {
                        tickIcon.visible = true;
                        nutIcon.visible = false;
                        get.visible = false;
                        reward.visible = false;
                    }
                    else
                    {
                        tickIcon.visible = false;
                        nutIcon.visible = true;
                        get.visible = true;
                        reward.visible = true;
                        UIHelper.SetText(reward, "x{0}", Config.midas.twitterNuts);
                    }
                }
                break;
            case ButtonType.Video:
                {
                    questionMarkIcon.visible = false;
                    nutIcon.visible = false;
                    // The video reward is paid in spanners, so the nut icon stays hidden and the
                    // spanner icon toggles instead, the reverse of the Facebook and Twitter rows.
                    if (PersistentData.misc.midasVideoRewardGiven)
                    {
                        tickIcon.visible = true;
                        spannerIcon.visible = false;
                        get.visible = false;
                        reward.visible = false;
                    }
                    else
                    {
                        tickIcon.visible = false;
                        spannerIcon.visible = true;
                        get.visible = true;
                        reward.visible = true;
                        UIHelper.SetText(reward, "x{0}", Config.midas.videoSpanners);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Both message handlers only redraw, so showing or refreshing the tab brings each row back in
    /// line with the saved flags.
    /// </summary>
    private void UITab_Message_Show()
    {
        Refresh();
    }

    private void UITab_Message_Refresh()
    {
        Refresh();
    }
}
