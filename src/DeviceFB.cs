/*
 * Drives login, publish authorisation, logout and dialogs through the FacebookAndroid plugin. Each
 * asynchronous operation subscribes a pair of one-shot handlers to FacebookManager events.
 * Whichever handler fires first runs a shared done lambda that unsubscribes both, then reports
 * through the FBSystem END helper. Methods return false without starting anything when the session
 * state rules the call out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

public abstract class DeviceFB : CommonFB
{
	#region FBSystem

	public override void Init()
	{
		INIT();
		FacebookAndroid.init( true );
	}
	
	public override bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}

	public override string[] GetSessionPermissions()
	{
		// A null permission list gives an empty array. Entries that are not strings become null
		// elements through the as cast.
		List<object> sp = FacebookAndroid.getSessionPermissions();
		if( sp == null )
		{
			return new string[]{};
		}
		else
		{
			return sp.Select( e => e as string ).ToArray();
		}
	}

	public override bool LogIn( Action<bool, string> onCompletionAction  )
	{
		// When a session is already valid, it returns false, no callback runs and no events are
		// subscribed.
		if( IsSessionValid() )
		{
			return false;
		}

		LOG_IN_BEGIN( onCompletionAction );

		// The handlers are declared null first so the done lambda can capture them before they are
		// assigned. This lets each handler remove both subscriptions, including its own.
		Action onSessionOpenedEvent = null;
		Action<P31Error> onLoginFailedEvent = null;

		Action done = () =>
		{
			if( settings.debugLogging )
			{
			}
			FacebookManager.sessionOpenedEvent -= onSessionOpenedEvent;
			FacebookManager.loginFailedEvent -= onLoginFailedEvent;
		};

		onSessionOpenedEvent = () =>
		{
			if( settings.debugLogging )
			{
			}
			done();
			// The token is read after unsubscribing. LOG_IN_END runs the caller's callback before
			// the onLoggedIn listeners hear the result.
			LOG_IN_END( true, FacebookAndroid.getAccessToken() );
			ON_LOGGED_IN( true );
		};

		onLoginFailedEvent = ( error ) =>
		{
			if( settings.debugLogging )
			{
			}
			done();
			LOG_IN_END( false, error.ToString() );
			ON_LOGGED_IN( false );
		};

		FacebookManager.sessionOpenedEvent += onSessionOpenedEvent;
		FacebookManager.loginFailedEvent += onLoginFailedEvent;

		FacebookAndroid.login();

		return true;
	}

	public override bool AuthorisePublishing( string[] permissions, Action<bool, string> onCompletionAction )
	{
		// Publish permissions are requested only on a valid session; otherwise it returns false
		// and no callback fires.
		if ( IsSessionValid() )
		{
			AUTHORISE_PUBLISHING_BEGIN( permissions, onCompletionAction );
			
			Action onReauthorizationSucceededEvent = null;
			Action<P31Error> onReauthorizationFailedEvent = null;

			Action done = () => 
			{ 
				if( settings.debugLogging ) 
				{
				}
				FacebookManager.reauthorizationSucceededEvent -= onReauthorizationSucceededEvent;
				FacebookManager.reauthorizationFailedEvent -= onReauthorizationFailedEvent;
			};

			onReauthorizationSucceededEvent = () =>
			{
				if( settings.debugLogging ) 
				{
				}
				done();
				AUTHORISE_PUBLISHING_END( true, FacebookAndroid.getAccessToken() );
			};

			onReauthorizationFailedEvent = ( error ) =>
			{
				if( settings.debugLogging ) 
				{
				}
				done();
				AUTHORISE_PUBLISHING_END( false, error.ToString() );
			};

			FacebookManager.reauthorizationSucceededEvent += onReauthorizationSucceededEvent;
			FacebookManager.reauthorizationFailedEvent += onReauthorizationFailedEvent;

			// The requested permissions are granted with the friends default audience.
			var defaultAudience = FacebookSessionDefaultAudience.FRIENDS;
			FacebookAndroid.reauthorizeWithPublishPermissions( permissions, defaultAudience );

			return true;
		}

		return false;
	}

	public override bool LogOut()
	{
		if( IsSessionValid() )
		{
			LOG_OUT();
			FacebookAndroid.logout();
			return true;
		}
		
		return false;
	}

	public override bool ShowDialog( string dialog, Dictionary<string, string> parameters, Action<bool, string> onCompletionAction )
	{
		// As with graph requests, babysitter mode lets a dialog open without a valid session.
		bool bSuccess = settings.babysitter || IsSessionValid();
		if( bSuccess )
		{
			SHOW_DIALOG_BEGIN( dialog, parameters, onCompletionAction );

			Action<string> onDialogCompletedWithUrlEvent = null;
			Action<P31Error> onDialogFailedEvent = null;

			Action done = () =>
			{
				FacebookManager.dialogCompletedWithUrlEvent -= onDialogCompletedWithUrlEvent;
				FacebookManager.dialogFailedEvent -= onDialogFailedEvent;
			};

			// On success, the completion URL string is passed to the caller as the message.
			onDialogCompletedWithUrlEvent = ( s ) =>
			{
				done();
				SHOW_DIALOG_END( true, s );
			};

			onDialogFailedEvent = ( error ) =>
			{
				done();
				SHOW_DIALOG_END( false, error.ToString() );
			};

			FacebookManager.dialogCompletedWithUrlEvent += onDialogCompletedWithUrlEvent;
			FacebookManager.dialogFailedEvent += onDialogFailedEvent;

			FacebookAndroid.showDialog ( dialog, parameters );

			return true;
		}

		return false;
	}

	#endregion
}
