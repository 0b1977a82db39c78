/*
 * The Facebook system FBManager uses when settings disable the feature. Every call does nothing,
 * reports no session and empty permissions, and returns false, so callers know no request started
 * and no callback will run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class DummyFB : FBSystem
{
	#region FBSystem

	public override void Init()
	{
	}

	public override bool IsSessionValid()
	{
		return false;
	}

	public override string[] GetSessionPermissions()
	{
		// Returns an empty array rather than the base class's null, so callers can iterate without
		// a check.
		return new string[]{};
	}

	public override bool LogIn( Action<bool, string> onCompletionAction  )
	{
		return false;
	}

	public override bool AuthorisePublishing( string[] permissions, Action<bool, string> onCompletionAction )
	{
		return false;
	}
	
	public override bool LogOut()
	{
		return false;
	}

	public override bool GraphRequest( string request, FB.RequestType requestType, Dictionary<string, object> parameters, Action<bool, string, object> onCompletionAction )
	{
		return false;
	}

	public override bool Post( FB.PostParams postParams, Action<bool, string, FB.Post> onCompletionAction )
	{
		return false;
	}

	public override bool ShowDialog( string dialog, Dictionary<string, string> parameters, Action<bool, string> onCompletionAction )
	{
		return false;
	}

	#endregion
}
