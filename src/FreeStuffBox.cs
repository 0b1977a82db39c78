/*
 * Draws one row of the free-stuff list for a configured item. SetItem stores the item, and the tab
 * show and refresh messages both call Refresh. Refresh first picks title and description text keys
 * from the item id, plus the current video status for the video item. It then sets the reward
 * icon, the amount and the button lock. A daily video pays spanners and a sponsored video pays
 * nuts. Unavailable or capped videos lock the button and hide the reward side, and social items
 * always show nuts.
 */
using UnityEngine;

using Common;

public class FreeStuffBox : MyMonoBehaviour
{
	public GameObject rhs;
	
	public SpriteMeshGlyphExt title;
	public SpriteMeshGlyphExt desc;
	
	public SpriteMeshGlyphExt reward;	
	public SpriteMeshAtlasExt nutIcon;
	public SpriteMeshAtlasExt spannerIcon;
	
	public Button button					{get;private set;}
	
	public ConfigData_FreeStuff_Item item	{get;private set;}
	
	protected override void Awake()
	{
		base.Awake();
		
		// This is the first Button found on this object or its children.
		button = GetComponentInChildren<Button>();
	}
	
	public void SetItem(ConfigData_FreeStuff_Item item)
	{
		this.item = item;
		
		// The GameObject is renamed after the config item.
		this.name = item.name;
	}

	void Refresh()
	{
		string titleKey = string.Empty;
		string descKey = string.Empty;
		// The status stays Unknown for non-video items and is only read in the video branches.
		FreeStuffVideoStatus videoStatus = FreeStuffVideoStatus.Unknown;
		
		// item is only set through SetItem, which must run before the first Refresh.
		switch(item.id)
		{
			case FreeStuffId.Video:
			{
				videoStatus = FreeStuff.instance.GetVideoStatus();
				
				if(videoStatus == FreeStuffVideoStatus.DailyAvailable)
				{
					titleKey = "fs_daily_video";
					descKey = "fs_watch_for_reward";
				}
				else if(videoStatus == FreeStuffVideoStatus.DailyNotAvailable)
				{
					titleKey = "fs_daily_video";
					descKey = "fs_video_not_available";
				}
				else if(videoStatus == FreeStuffVideoStatus.SponsoredAvailable)
				{
					titleKey = "fs_sponsored_video";
					descKey = "fs_watch_for_reward";
				}
				else if(videoStatus == FreeStuffVideoStatus.SponsoredNotAvailable)
				{
					titleKey = "fs_sponsored_video";
					descKey = "fs_video_not_available";
				}
				else if(videoStatus == FreeStuffVideoStatus.QuotaReached)
				{
					titleKey = "fs_sponsored_video";
					descKey = "fs_video_quota_reached";
				}
				
				break;
			}
			
			case FreeStuffId.RaceTheStigFacebook:
			{
				titleKey = "fs_rts_facebook";
				descKey = "fs_like_for_reward";
				
				break;
			}
			
			case FreeStuffId.RaceTheStigTwitter:
			{
				titleKey = "fs_rts_twitter";
				descKey = "fs_follow_for_reward";
				
				break;
			}
			
			case FreeStuffId.ValteRixFacebook:
			{
				titleKey = "fs_an_facebook";
				descKey = "fs_like_for_reward";
				
				break;
			}
			
			case FreeStuffId.ValteRixTwitter:
			{
				titleKey = "fs_an_twitter";
				descKey = "fs_follow_for_reward";
				
				break;
			}
			
			default:
			{
				break;
			}
		}
		
		UIHelper.SetText(title, Text.Get(titleKey));
		UIHelper.SetText(desc, Text.Get(descKey));
		
		switch(item.id)
		{
			case FreeStuffId.Video:
			{
				if(videoStatus == FreeStuffVideoStatus.DailyAvailable)
				{
					button.isLocked = false;
					
					rhs.SetActive(true);
					
					nutIcon.visible = false;
					spannerIcon.visible = true;
					// Example: 3 spanners displays as "x3".
					UIHelper.SetText(reward, "x{0}", item.spanners);
				}
				else if(videoStatus == FreeStuffVideoStatus.SponsoredAvailable)
				{
					button.isLocked = false;
					
					rhs.SetActive(true);
					
					nutIcon.visible = true;
					spannerIcon.visible = false;
					UIHelper.SetText(reward, "x{0}", item.nuts);
				}
				else
				{
					// An Unknown status or an unavailable or capped video also lands here.
					button.isLocked = true;
					
					rhs.SetActive(false);
				}
				
				break;
			}
			
			case FreeStuffId.RaceTheStigFacebook:
			case FreeStuffId.RaceTheStigTwitter:
			case FreeStuffId.ValteRixFacebook:
			case FreeStuffId.ValteRixTwitter:
			{
				// Social rows do not touch the button lock or rhs, which keep whatever state they
				// already have.
				nutIcon.visible = true;
				spannerIcon.visible = false;
				UIHelper.SetText(reward, "x{0}", item.nuts);
				
				break;
			}
			
			default:
			{
				break;
			}
		}
	}
	
	void UITab_Message_Show()
	{
		Refresh();
	}
	
	void UITab_Message_Refresh()
	{
		Refresh();
	}	
}
