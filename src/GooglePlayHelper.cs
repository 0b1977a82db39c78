/*
 * Builds and shows the Play Games popup. Its text and buttons depend on whether the player is
 * signed in and whether a sign-in error was recorded, and the chosen button opens achievements,
 * the high-score leaderboard or sign-in. The static fields carry sign-in state between this popup
 * and other code.
 */
using UnityEngine;

public static class GooglePlayHelper
{
    /// <summary>
    /// Set when sign-in starts from this popup. signInError and signInErrorStr are read here, and
    /// in this class only Cancel resets them.
    /// </summary>
    public static bool fromPopupSignIn = false;
    public static bool signInError = false;
    public static string signInErrorStr = string.Empty;
    public static void ShowGooglePlayPopup()
    {
        AndroidUtils.fromBoot = false;
        // Runs after the player picks a button; achievements and leaderboards set
        // AndroidUtils.fromLBorAchievements before opening.
        System.Action<PopupResult> onComplete = (popupResult) =>
        {
            if (popupResult == PopupResult.GooglePlayAchievements) {
                AndroidUtils.fromLBorAchievements = true;
                SocialGamingManager.system.ShowAchievements();
            }
            else if (popupResult == PopupResult.GooglePlayLeaderboards) {
                AndroidUtils.fromLBorAchievements = true;
                SocialGamingManager.system.ShowLeaderboard("rts.gc.leaderboards.highscore", SocialGaming.LeaderboardTimeScope.AllTime);
            }
            else if (popupResult == PopupResult.GooglePlaySignIn) { 
                PlayGameServices.authenticate();
                fromPopupSignIn = true;
            }
            else if (popupResult == PopupResult.Cancel) {
                signInError = false;
                signInErrorStr = string.Empty;
            }
            
        };
        UIHelper.SetText(Popup.instance.titleText, Text.Get("title_text_id"));
        if (!SocialGamingManager.system.IsAuthenticated()){ 
			 if(signInError){
			     UIHelper.SetText(Popup.instance.mainText, signInErrorStr);
				 Debug.Log("SIGN NOT AUTHENTICATED WITH SIGN IN ERROR");
			 }else{
	             UIHelper.SetText(Popup.instance.mainText, Text.Get("sign_in"));
				 Debug.Log("SIGN NOT AUTHENTICATED");
			 }
			 
		 }else
             UIHelper.SetText(Popup.instance.mainText, Text.Get("content_text_id"));
             
        // Signed-in players get leaderboard and achievement buttons; others get a sign-in button,
        // or a single button when the stored error text is shown.
        PopupButtonConfig popupButtonConfig = PopupButtonConfig.GooglePlayLeaderboardsAndAchievements;
        if (!SocialGamingManager.system.IsAuthenticated()){ 
		    if(signInError){ 
			    popupButtonConfig = PopupButtonConfig.OneButton;
		    }else{ 
                popupButtonConfig = PopupButtonConfig.GooglePlaySignIn; 
            }
		}
        Popup.instance.Show(popupButtonConfig, onComplete);
    }
}
