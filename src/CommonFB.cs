/*
 * Implements the Facebook operations shared by device builds on top of the Prime31 Facebook
 * singleton. Each method wraps the caller's completion in a lambda that routes the result through
 * an FBSystem END helper, so the operation state and the stored callback are updated before the
 * caller hears back. Graph requests and posts start only when the session is valid or babysitter
 * mode is set.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;


public abstract class CommonFB : FBSystem
{
	#region FBSystem

	public override void GetSessionPermissionsOnServer( Action<string, List<string>> onCompletionAction )
	{
		GET_SESSION_PERMISSIONS_ON_SERVER_BEGIN();

		// The wrapper forwards the caller's action, and GET_SESSION_PERMISSIONS_ON_SERVER_END
		// invokes it directly, so it must not be null.
		Action<string, List<string>> onCompletionActionWithLogging = ( s, list ) =>
		{
			GET_SESSION_PERMISSIONS_ON_SERVER_END( s, list, onCompletionAction );
		};

		Facebook.instance.getSessionPermissionsOnServer( onCompletionActionWithLogging );
	}


	public override void CheckSessionValidityOnServer( Action<bool> onCompletionAction )
	{
		CHECK_SESSION_VALIDITY_ON_SERVER_BEGIN ();

		Action<bool> onCompletionActionWithLogging = ( b ) =>
		{
			CHECK_SESSION_VALIDITY_ON_SERVER_END ( b, onCompletionAction );
			
		};
		
		Facebook.instance.checkSessionValidityOnServer( onCompletionActionWithLogging );

	}

	public override bool GraphRequest( string request, FB.RequestType requestType, Dictionary<string, object> parameters, Action<bool, string, object> onCompletionAction )
	{
		// The result tells the caller whether anything was sent. When it is false, no BEGIN is
		// recorded and the callback never runs.
		bool initiatedRequest = settings.babysitter || IsSessionValid();
		if( initiatedRequest )
		{
			GRAPH_REQUEST_BEGIN( request, requestType, parameters, onCompletionAction );

			Action<string, object> onCompletionActionWithLogging = ( s, obj ) =>
			{
				// Success needs both a null error string and a non-null result. For example, a
				// null error with a null result still reports failure, with a null message.
				if( ( s == null ) && ( obj != null ) )
				{
					GRAPH_REQUEST_END( true, string.Empty, obj );
				}
				else
				{
					GRAPH_REQUEST_END( false, s, null );
				}
			};

			// Any request type other than Post or Put is sent as GET.
			HTTPVerb verb = HTTPVerb.GET;
			if( requestType == FB.RequestType.Post )
			{
				verb = HTTPVerb.POST;
			}
			else if( requestType == FB.RequestType.Put )
			{
				verb = HTTPVerb.PUT;
			}

			if( parameters == null )
			{
				Facebook.instance.graphRequest( request, verb, onCompletionActionWithLogging );
			}
			else
			{
				Facebook.instance.graphRequest( request, verb, parameters, onCompletionActionWithLogging );		
			}
		}

		return initiatedRequest;
	}

	public override bool Post( FB.PostParams postParams, Action<bool, string, FB.Post> onCompletionAction )
	{
		bool initiatedRequest = settings.babysitter || IsSessionValid();
		if( initiatedRequest )
		{
			POST_BEGIN( postParams, onCompletionAction );

			Action<string, object> facebookResponse = ( s, obj ) =>
			{
				if( ( s == null ) && ( obj != null ) )
				{
					// The response is cast to a dictionary. When "post_id" is present it becomes
					// postId, and "id", if present, becomes pictureId; otherwise "id" becomes
					// postId. If neither key exists, a Post with null fields is still reported as
					// a success.
					Dictionary<string, object> dic = obj as Dictionary<string, object>;
					Utils.logObject( dic );
					FB.Post post = new FB.Post();
					if( dic.ContainsKey( "post_id" ) )
					{
						post.postId = dic[ "post_id" ].ToString();
						if( dic.ContainsKey( "id" ) )
						{
							post.pictureId = dic[ "id" ].ToString();
						}
					}
					else if( dic.ContainsKey( "id" ) )
					{
						post.postId = dic[ "id" ].ToString();
					}
					POST_END( true, string.Empty, post);
				}
				else
				{
					POST_END( false, s, null );
				}
			};

			switch( postParams.postType )
			{
			case FB.PostType.Message:		
				Facebook.instance.postMessage( postParams.message, facebookResponse );
				break;
			case FB.PostType.MessageWithLink:
				Facebook.instance.postMessageWithLink( postParams.message, postParams.linkUrl, postParams.linkText, facebookResponse );
				break;
			case FB.PostType.MessageWithLinkAndLinkToImage:
				Facebook.instance.postMessageWithLinkAndLinkToImage( postParams.message, postParams.linkUrl, postParams.linkText, postParams.imageUrl, postParams.imageText, facebookResponse );
				break;
			case FB.PostType.Photo:
				Facebook.instance.postImage( postParams.photoData, postParams.message, facebookResponse );
				break;
			case FB.PostType.PhotoToAlbum:
				Facebook.instance.postImageToAlbum( postParams.photoData, postParams.message, postParams.photoAlbumId, facebookResponse );
				break;
			// Other post types send no request, so POST_END is never reached for them.
			default:
				break;
			}

		}

		return initiatedRequest;
	}

	#endregion
}
