/*
 * Shows one day's box of the daily challenge. It compares the box's index with the stored current
 * day index to choose completed, future or current styling, then shows that day's prize as a nut
 * count or a mystery box. UITab_Message_Show is reached by message name and redraws everything. It
 * also restarts a once-a-second coroutine. Once today's challenge has been completed, that
 * coroutine replaces the current day's description with a countdown to midnight. On the pause
 * screen the box always follows the current day.
 */
using UnityEngine;
using Common;
using System;

public class DailyChallengeBox : MyMonoBehaviour
{
	public bool isOnPauseScreen;
	public int index;
	public Color titleInactiveColor;
	public Color titleActiveColor;
	public Color descInactiveColor;
	public Color descActiveColor;
	public Color descCompleteColor;
	public SpriteMeshAtlasExt inactiveBox;
	public SpriteMeshAtlasExt activeBox;
	public SpriteMeshGlyphExt titleText;
	public SpriteMeshGlyphExt descText;
	public SpriteMeshAtlasExt inactiveBG;
	public SpriteMeshAtlasExt activeBG;
	public SpriteMeshAtlasExt nutsIcon;
	public SpriteMeshGlyphExt nutsText;
	public SpriteMeshAtlasExt mysteryBoxIcon;
	public SpriteMeshAtlasExt tickIcon;

	protected override void Awake()
	{
		base.Awake();
	}

	void UITab_Message_Show()
	{
		int currentIndex = PersistentData.dailyChallenge.currentIndex;

		// On the pause screen the inspector index is overwritten, so the box always describes
		// today.
		if ( isOnPauseScreen )
		{
			index = currentIndex;
		}

		// index is used unchecked, so it must lie within dayList.
		ConfigData_DailyChallenge_Day day = Config.dailyChallenge.dayList[index];

		if ( isOnPauseScreen )
		{
			UIHelper.SetText( titleText, Text.Get( "daily_challenge" ) );
		}
		else
		{
			int num = 1 + index;
			// Example: index 4 gives num 5, so the title is the "day" text followed by "5+"; every
			// other day gets no suffix.
			UIHelper.SetText( titleText, string.Format( "{0} {1}{2}", Text.Get( "day" ), num.ToString(), num == 5 ?  "+" : string.Empty ) );
		}

		if ( index < currentIndex ) // this day has been completed
		{
			UIHelper.SetColor( titleText, titleInactiveColor );
			
			UIHelper.SetText( descText, Text.Get("complete") );
			UIHelper.SetColor( descText, descCompleteColor );

			tickIcon.visible = true;

			inactiveBG.visible = true;
		}
		else if ( index > currentIndex ) // this day is for future completion
		{
			UIHelper.SetColor( titleText, titleInactiveColor );
			UIHelper.SetText( descText, Text.Get("return_for_more_rewards") );
			UIHelper.SetColor( descText, descInactiveColor );

			tickIcon.visible = false;
			
			inactiveBG.visible = true;
		}
		else
		{
			UIHelper.SetColor( titleText, titleActiveColor );
			UIHelper.SetColor( descText, descActiveColor );

			// When the challenge is already complete, descText is left as it was here, and
			// UpdateTimeCR fills it with the countdown.
			if ( !DailyChallenge.instance.IsComplete() )
			{
				int cogsRequired = day.cogs;
				int cogsCollected = PersistentData.dailyChallenge.cogsCollected;
				// Example: 50 cogs required and 20 collected gives 30 to go.
				int cogsLeft = cogsRequired - cogsCollected;
				UIHelper.SetText( descText, Text.Get( "collect_*_cogs_*_to_go", cogsRequired, cogsLeft ) );
			}

			tickIcon.visible = false;

			inactiveBG.visible = false;
		}

		if ( day.prize == DailyChallengePrize.Nuts )
		{
			mysteryBoxIcon.visible = false;
			nutsIcon.visible = true;
			nutsText.visible = true;
			UIHelper.SetText( nutsText, day.quantity.ToString() );
		}
		else if ( day.prize == DailyChallengePrize.MysteryBox )
		{
			nutsIcon.visible = false;
			nutsText.visible = false;
			mysteryBoxIcon.visible = true;
		}

		// Both the active background and the box frames are derived from inactiveBG, so each
		// active/inactive pair is always opposite.
		activeBG.visible		= !inactiveBG.visible;
		
		inactiveBox.visible		= inactiveBG.visible;
		activeBox.visible		= !inactiveBox.visible;

		// Stopping by name before starting keeps repeated shows from stacking several countdown
		// loops; this needs the string overloads.
		StopCoroutine ( "UpdateTimeCR" );
		StartCoroutine ( "UpdateTimeCR" );
	}

	System.Collections.IEnumerator UpdateTimeCR()
	{
		WaitForSeconds wait = new WaitForSeconds(1f);
		
		while(true)
		{
			if(index == PersistentData.dailyChallenge.currentIndex)
			{
				DateTime now = MyDateTime.Now;

				// Only the day of the year is compared, so the countdown shows on the completion
				// day.
				if(now.DayOfYear == PersistentData.dailyChallenge.dayOfYearCompleted)
				{
					DateTime midnight = now.AddDays(1).Date;
					TimeSpan remaining = midnight - now;
					// Rebuilding from hours, minutes and seconds drops the fraction, so 5h 3m 7.6s
					// prints as "05:03:07".
					remaining = new TimeSpan(remaining.Hours, remaining.Minutes, remaining.Seconds);
					string timeString = remaining.ToString();
					UIHelper.SetText(descText, Text.Get("next_challenge_in_*", timeString));
				}
			}
			
			yield return wait;
		}
	}
}
