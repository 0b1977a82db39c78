/*
 * Implements TWSystem on Android by calling TwitterAndroid and listening for results on
 * TwitterManager's static events. Init reads the consumer key and secret from settings, so
 * settings must be assigned before Init runs. LogIn and Post each subscribe a pair of one-shot
 * handlers and then start the request. Whichever handler fires first unsubscribes both handlers
 * and then reports the outcome through the base class's END helper.
 */
using UnityEngine;
using Common.Support;
using System;

public class AndroidTW : TWSystem {
	// INIT
	public AndroidTW () {
	}
	public override void Init () {
		// TWITTER_KIT_ANDROID
		// 	https://dev.twitter.com/twitter-kit/android/configure
		INIT();
		if ( settings.debugLogging ) {
			UnityEngine.Debug.Log( "TW Init"+settings.consumerKey );
		}
		TwitterAndroid.init( settings.consumerKey, settings.consumerSecret );
	}
	// ACTIONS
	public override bool IsLoggedIn () {
		return TwitterAndroid.isLoggedIn();
	}
	public override bool	LogIn ( Action<bool,string> onCompletionAction ) {
		// When already logged in, this returns false and onCompletionAction is never called.
		if ( IsLoggedIn() ) { return false; }
        {
            LOG_IN_BEGIN( onCompletionAction );
            // done starts as null so that both handlers can capture it. It is assigned before
            // either handler is subscribed, so it is always set by the time one runs.
            Action done = null;
            Action<string> onLoginSucceededEvent = (user) => {
                if ( settings.debugLogging ) {
                    D.Log( "Login succeeded: "+user );
                }
                // Removing both handlers first means each attempt reports once, and the failure
                // handler does not linger after a success.
                done();
                LOG_IN_END( true, user );
				ON_LOGGED_IN( true );
            };
            Action<string> onLoginFailedEvent = (error) => {
                if ( settings.debugLogging ) {
                    D.Log( "Login failed: "+error );
                }
                done();
                LOG_IN_END( false, error );
				ON_LOGGED_IN( false );
            };
            done = () => {
                if ( settings.debugLogging ) {
                    D.Log( "Done" );
                }
                TwitterManager.loginSucceededEvent -= onLoginSucceededEvent;
                TwitterManager.loginFailedEvent -= onLoginFailedEvent;
            };
            
            TwitterManager.loginSucceededEvent += onLoginSucceededEvent;
            TwitterManager.loginFailedEvent += onLoginFailedEvent;
        }
        TwitterAndroid.showLoginDialog();
        return true;
	}
	public override bool	LogOut () {
		if ( IsLoggedIn() ) {
			LOG_OUT();
			TwitterAndroid.logout();
			return true;
		}
		return false;
	}
	public override bool	Post ( string text, Action<bool,string> onCompletionAction ) {
		if ( IsLoggedIn() ) {
            POST_BEGIN( text, onCompletionAction );
            Action done = null;
            Action<object> onSucceededEvent = (obj) => {
                if ( settings.debugLogging ) {
                    D.Log( "Post succeeded: "+(obj==null ? "NULL" : obj.ToString()) );
                }
                done();
				// A successful post reports an empty string. The object from requestDidFinishEvent
				// is only logged.
				POST_END( true, string.Empty );
            };
            Action<string> onFailedEvent = (error) => {
                if ( settings.debugLogging ) {
                    D.Log( "Post failed: "+error );
                }
                done();
				POST_END( false, error );
            };
            done = () => {
                if ( settings.debugLogging ) {
                    D.Log( "Done" );
                }
                TwitterManager.requestDidFinishEvent -= onSucceededEvent;
                TwitterManager.requestDidFailEvent -= onFailedEvent;
            };
            
            TwitterManager.requestDidFinishEvent += onSucceededEvent;
            TwitterManager.requestDidFailEvent += onFailedEvent;
			
			TwitterAndroid.postStatusUpdate( text );
		}
		// Returns false when not logged in, in which case nothing is subscribed and
		// onCompletionAction is not called. Otherwise it returns true once the request has
		// started.
		return IsLoggedIn();
	}
	
	
}
