/*
 * Turns Facebook Graph responses, given as string-keyed dictionaries, into small typed objects and
 * lists, and defines the post result and post parameter types. The list constructors read the
 * "data" array and build one item per entry. Missing keys leave fields at their defaults, and each
 * ToString gives a bracketed form for logging.
 */
using UnityEngine;
using System.Collections.Generic;


namespace FB
{
	public class User
	{
		public User( IDictionary<string, object> dic )
		{
			// Each key is optional; an absent id or name stays null.
			if( dic.ContainsKey( "id" ) )
			{
				id = dic[ "id" ].ToString();
			}
			if( dic.ContainsKey( "name" ) )
			{
				name = dic[ "name" ].ToString();
			}
		}

		public override string ToString()
		{
			return string.Format( "[FB.User \"{0}\" \"{1}\"]", id, name );
		}
		
		public string id;

		public string name;
	}

	public class UserList : List<User>
	{
		public UserList( IDictionary<string, object> dic )
		{
			if( dic.ContainsKey( "data" ) )
			{
				// Without a "data" key the list stays empty, and each entry must itself be a
				// dictionary.
				List<object> list = dic[ "data" ] as List<object>;
				foreach( object o in list )
				{
					dic = o as IDictionary<string, object>;
					Add( new User( dic ) );
				}
			}
		}

		public override string ToString()
		{
			string s = "[FB.UserList";

			foreach( User u in this )
			{
				s += string.Format( " {0} ", u );
			}

			s += "]";
			return s;
		}
	}

	public class Score
	{
		public Score( IDictionary<string, object> dic )
		{
			object o;
			if( dic.TryGetValue( "score", out o ) )
			{
				// The score goes through ToString and then int.Parse, so a boxed number or a
				// numeric string both work, while non-integer text throws. For example, a boxed
				// 1500 gives "1500" and val becomes 1500.
				val = int.Parse( o.ToString() );
			}
			if( dic.TryGetValue( "user", out o ) )
			{
				// The nested "user" object supplies userId and userName. The cast is direct, so a
				// value that is not a dictionary throws.
				dic = (IDictionary<string, object>)o;
				
				if( dic.TryGetValue( "id", out o ) )
				{
					userId = o.ToString();
				}
				if( dic.TryGetValue( "name", out o ) )
				{
					userName = o.ToString();
				}
			}

		}

		public override string ToString()
		{
			return string.Format( "[FB.Score \"{0}\" \"{1}\" {2}]", userId, userName, val );
		}

		public int val;

		public string userId;

		public string userName;
	}

	public class ScoreList : List<Score>
	{
		public ScoreList( IDictionary<string, object> dic )
		{
			if( dic.ContainsKey( "data" ) )
			{
				List<object> list = dic[ "data" ] as List<object>;
				foreach( object o in list )
				{
					dic = o as IDictionary<string, object>;
					Add( new Score( dic ) );
				}
			}
		}

		public override string ToString()
		{
			string s = "[FB.ScoreList";

			foreach( Score sc in this )
			{
				s += string.Format( " {0} ", sc );
			}

			s += "]";
			return s;
		}
	}

	public class Post
	{
		public override string ToString()
		{
			return string.Format( "[FB.Post \"{0}\" \"{1}\"]", postId, pictureId );
		}

		public string postId;

		public string pictureId;
	}

	public class PostParams
	{
		public override string ToString()
		{
			return string.Format( "[FB.PostParams \"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" \"{5}\" \"{6}\" {7}]", 
			                     message,
			                     linkUrl,
			                     linkText,
			                     imageUrl,
			                     imageText,
			                     photoData,
			                     photoAlbumId,
			                     postType );
		}

		public PostType postType;

		public string message;
		
		public string linkUrl;
		
		public string linkText;
		
		public string imageUrl;

		public string imageText;

		/// <summary>
		/// Raw image bytes, used by the Photo and PhotoToAlbum post types.
		/// </summary>
		public byte[] photoData;

		public string photoAlbumId;
	}
}
