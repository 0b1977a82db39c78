// Stand-in for the Prime31 Etcetera Android plugin (EtceteraAndroid): native alerts, prompts, web views and the review prompt, answered through EtceteraAndroidManager on the next frame with what the host or a test chose.
public static class EtceteraAndroid
{
	/// <summary>
	/// The answer to the next text prompt, chosen by the host or a test: the text entered with the
	/// OK button, or null for the cancel button. Used once, then back to null.
	/// </summary>
	public static string nextPromptText;

	/// <summary>
	/// The answer to the next review prompt: true presses the button that opens the store, false
	/// closes the prompt without it. Used once, then back to false.
	/// </summary>
	public static bool nextReviewOpensMarket;

	// Record of calls, for tests.
	public static string lastAlertTitle;
	public static string lastAlertMessage;
	public static string lastPromptTitle;
	public static string lastPromptMessage;
	public static string lastReviewTitle;
	public static string lastReviewMessage;
	public static string lastWebViewUrl;
	public static bool progressDialogShowing;
	public static string progressDialogMessage;

	/// <summary>
	/// The only button is pressed.
	/// </summary>
	public static void showAlert( string title, string message, string positiveButton )
	{
		lastAlertTitle = title;
		lastAlertMessage = message;
		UnityEngine.Debug.Log( "EtceteraAndroid.showAlert " + title + ": " + message );
		PluginAnswers.Later( () =>
		{
			if( EtceteraAndroidManager.alertButtonClickedEvent != null )
				EtceteraAndroidManager.alertButtonClickedEvent( positiveButton );
		} );
	}

	public static void showAlertPrompt( string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton )
	{
		lastPromptTitle = title;
		lastPromptMessage = message;
		string text = nextPromptText;
		nextPromptText = null;
		UnityEngine.Debug.Log( "EtceteraAndroid.showAlertPrompt " + title + ": " + message + " -> " + ( text == null ? "cancelled" : "\"" + text + "\"" ) );
		PluginAnswers.Later( () =>
		{
			if( text == null )
			{
				if( EtceteraAndroidManager.promptCancelledEvent != null )
					EtceteraAndroidManager.promptCancelledEvent();
			}
			else if( EtceteraAndroidManager.promptFinishedWithTextEvent != null )
			{
				EtceteraAndroidManager.promptFinishedWithTextEvent( text );
			}
		} );
	}

	public static void showWebView( string url )
	{
		lastWebViewUrl = url;
		UnityEngine.Debug.Log( "EtceteraAndroid.showWebView " + url );
	}

	public static void showProgressDialog( string title, string message )
	{
		progressDialogShowing = true;
		progressDialogMessage = message;
		UnityEngine.Debug.Log( "EtceteraAndroid.showProgressDialog " + title + ": " + message );
	}

	public static void hideProgressDialog()
	{
		progressDialogShowing = false;
	}

	public static void askForReviewNow( string title, string message, bool isAmazonAppStore )
	{
		lastReviewTitle = title;
		lastReviewMessage = message;
		bool opensMarket = nextReviewOpensMarket;
		nextReviewOpensMarket = false;
		UnityEngine.Debug.Log( "EtceteraAndroid.askForReviewNow " + title + ": " + message + ( isAmazonAppStore ? " (Amazon)" : "" ) + " -> " + ( opensMarket ? "opens the store" : "closed" ) );
		if( opensMarket )
		{
			PluginAnswers.Later( () =>
			{
				if( EtceteraAndroidManager.askForReviewWillOpenMarketEvent != null )
					EtceteraAndroidManager.askForReviewWillOpenMarketEvent();
			} );
		}
	}
}
