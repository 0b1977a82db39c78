// Stand-in for the Prime31 Facebook plugin's Graph API client (Prime31.Facebook): answers from a local graph of the FacebookAndroid stand-in's user (no friends) on the next frame; no network.
using System;
using System.Collections.Generic;

namespace Prime31
{
	/// <summary>
	/// Results are decoded JSON as the plugin gives them (Dictionary&lt;string,object&gt;, List&lt;object&gt;).
	/// GET "me" (or the user id) gives {id, name}; ".../permissions" the granted permissions;
	/// ".../scores" the scores posted; any other edge (friends...) an empty "data" list.
	/// POST ".../scores" keeps the score; any other POST creates an object and gives its "id" (and
	/// "post_id" for photos). DELETE ".../permissions[/name]" withdraws permissions.
	/// Without an open session, or with FacebookAndroid.postError set, a request answers an error.
	/// </summary>
	public class Facebook
	{
		private static Facebook _instance;

		public static Facebook instance
		{
			get
			{
				if( _instance == null )
					_instance = new Facebook();
				return _instance;
			}
		}

		// Record of the last Graph request or post, for tests.
		public static string lastPath;
		public static HTTPVerb lastVerb;
		public static Dictionary<string, object> lastParameters;

		/// <summary>The scores the game keeps on Facebook, by user id: the player's and their friends' (set by tests).</summary>
		public static readonly Dictionary<string, object> scores = new Dictionary<string, object>();

		public void graphRequest( string path, HTTPVerb httpMethod, Action<string, object> completionHandler )
		{
			graphRequest( path, httpMethod, new Dictionary<string, object>(), completionHandler );
		}

		public void graphRequest( string path, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler )
		{
			lastPath = path;
			lastVerb = httpMethod;
			lastParameters = parameters;
			UnityEngine.Debug.Log( "Facebook.graphRequest " + httpMethod + " " + path + ( parameters == null || parameters.Count == 0 ? "" : " " + string.Join( ", ", parameters ) ) );

			string error = FacebookAndroid.isSessionValid() ? FacebookAndroid.postError : "no open session";
			object result = error == null ? answer( path, httpMethod, parameters ) : null;
			PluginAnswers.Later( () =>
			{
				if( completionHandler != null )
					completionHandler( error, result );
			} );
		}

		public void postMessage( string message, Action<string, object> completionHandler )
		{
			post( "me/feed", completionHandler, "message", message );
		}

		public void postMessageWithLink( string message, string link, string linkName, Action<string, object> completionHandler )
		{
			post( "me/feed", completionHandler, "message", message, "link", link, "name", linkName );
		}

		public void postMessageWithLinkAndLinkToImage( string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler )
		{
			post( "me/feed", completionHandler, "message", message, "link", link, "name", linkName, "picture", linkToImage, "caption", caption );
		}

		public void postImage( byte[] image, string message, Action<string, object> completionHandler )
		{
			post( "me/photos", completionHandler, "source", image, "message", message );
		}

		public void postImageToAlbum( byte[] image, string caption, string albumId, Action<string, object> completionHandler )
		{
			post( albumId + "/photos", completionHandler, "source", image, "message", caption );
		}

		public void checkSessionValidityOnServer( Action<bool> completionHandler )
		{
			bool valid = FacebookAndroid.isSessionValid();
			PluginAnswers.Later( () => completionHandler( valid ) );
		}

		public void getSessionPermissionsOnServer( Action<string, List<string>> completionHandler )
		{
			string error = FacebookAndroid.isSessionValid() ? FacebookAndroid.postError : "no open session";
			List<string> permissions = error == null ? new List<string>( FacebookAndroid.permissions ) : null;
			PluginAnswers.Later( () => completionHandler( error, permissions ) );
		}

		private void post( string path, Action<string, object> completionHandler, params object[] keysAndValues )
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			for( int i = 0; i < keysAndValues.Length; i += 2 )
			{
				parameters[ (string)keysAndValues[ i ] ] = keysAndValues[ i + 1 ];
			}
			graphRequest( path, HTTPVerb.POST, parameters, completionHandler );
		}

		private static object answer( string path, HTTPVerb verb, Dictionary<string, object> parameters )
		{
			string[] parts = path.Split( '?' )[ 0 ].Trim( '/' ).Split( '/' );
			string node = parts[ 0 ] == "me" ? FacebookAndroid.userId : parts[ 0 ];
			string edge = parts.Length > 1 ? parts[ 1 ] : null;
			Dictionary<string, object> result = new Dictionary<string, object>();

			switch( verb )
			{
			case HTTPVerb.GET:
				if( edge == null )
				{
					result[ "id" ] = node;
					if( node == FacebookAndroid.userId )
						result[ "name" ] = FacebookAndroid.userName;
				}
				else if( edge == "permissions" && node == FacebookAndroid.userId )
				{
					List<object> data = new List<object>();
					foreach( string permission in FacebookAndroid.permissions )
					{
						data.Add( new Dictionary<string, object> { { "permission", permission }, { "status", "granted" } } );
					}
					result[ "data" ] = data;
				}
				else if( edge == "scores" )
				{
					result[ "data" ] = new List<object>( scores.Values );
				}
				else
				{
					result[ "data" ] = new List<object>();
				}
				break;

			case HTTPVerb.POST:
				if( edge == "scores" )
				{
					object score;
					parameters.TryGetValue( "score", out score );
					scores[ FacebookAndroid.userId ] = new Dictionary<string, object> { { "user", user() }, { "score", score } };
					result[ "success" ] = true;
				}
				else if( edge == "photos" )
				{
					result[ "id" ] = FacebookAndroid.newId();
					result[ "post_id" ] = FacebookAndroid.userId + "_" + FacebookAndroid.newId();
				}
				else
				{
					result[ "id" ] = node + "_" + FacebookAndroid.newId();
				}
				break;

			case HTTPVerb.DELETE:
				if( edge == "permissions" && node == FacebookAndroid.userId )
					FacebookAndroid.revoke( parts.Length > 2 ? parts[ 2 ] : null );
				else if( edge == "scores" )
					scores.Remove( FacebookAndroid.userId );
				result[ "success" ] = true;
				break;

			default:
				result[ "success" ] = true;
				break;
			}
			return result;
		}

		private static Dictionary<string, object> user()
		{
			return new Dictionary<string, object> { { "id", FacebookAndroid.userId }, { "name", FacebookAndroid.userName } };
		}
	}
}
