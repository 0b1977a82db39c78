/*
 * The base for Facebook back ends. Its virtual operations default to doing nothing and returning
 * false, and its protected BEGIN/END helpers give subclasses one place to store each caller's
 * callback and track progress. A BEGIN helper marks its Operation as running in a static table and
 * raises onOperationBegan. The matching END helper calls the stored callback, raises
 * onOperationEnded, then clears the flag. The table is static, so progress is shared by every
 * FBSystem component, and settings must be assigned before any helper runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class FBSystem : MonoBehaviour
{
	public enum Operation
	{
		LogIn,
		AuthorisePublishing,
		GraphRequest,
		Post,
		ShowDialog
	}

	#region MonoBehaviour

	protected virtual void Awake()
	{
		// Builds one false entry per Operation value. The table is rebuilt on every Awake, so a
		// second component resets all flags.
		Array enums = Enum.GetValues( typeof( FBSystem.Operation ) );
		_operations = new Dictionary<FBSystem.Operation, bool>( enums.Length );
		foreach( Operation o in enums )
		{
			_operations.Add( o, false );
		}
	}

	protected virtual void OnDestroy()
	{
	}

	#endregion

	/// <summary>
	/// Reads the static table, so it works only after some FBSystem has run Awake.
	/// </summary>
	public static bool IsOperationInProgress( FBSystem.Operation op )
	{
		return _operations[op];
	}
	
	public FBManager.Settings settings { get; set; }

	public virtual void Init()
	{
	}

	public virtual bool IsSessionValid()
	{
		return false;
	}

	public virtual string[] GetSessionPermissions()
	{
		// Returns null here, unlike the empty arrays of the overriding classes.
		return null;
	}

	public virtual bool LogIn( Action<bool, string> onCompletionAction  )
	{
		return false;
	}

	public virtual bool AuthorisePublishing( string[] permissions, Action<bool, string> onCompletionAction )
	{
		return false;
	}

	public virtual bool LogOut()
	{
		return false;
	}

	public virtual bool GraphRequest( string request, FB.RequestType requestType, Dictionary<string, object> parameters, Action<bool, string, object> onCompletionAction )
	{
		return false;
	}

	public virtual bool Post( FB.PostParams postParams, Action<bool, string, FB.Post> onCompletionAction )
	{
		return false;
	}

	public virtual bool ShowDialog( string dialog, Dictionary<string, string> parameters, Action<bool, string> onCompletionAction )
	{
		return false;
	}

	public virtual void CheckSessionValidityOnServer( Action<bool> onCompletionAction )
	{}

	public virtual void GetSessionPermissionsOnServer( Action<string, List<string>> onCompletionAction )
	{}

	public static Action<Operation> onOperationBegan;
	
	public static Action<Operation> onOperationEnded;
	
	/// <summary>
	/// There is one slot per operation, so a later BEGIN overwrites the stored callback before an
	/// earlier END arrives.
	/// </summary>
	private Action<bool, string> _logInAction;

	private Action<bool, string> _authorisePublishingAction;
	
	private Action<bool, string, object> _graphRequestAction;
	
	private Action<bool, string, FB.Post> _postAction;

	private Action<bool, string> _showDialogAction;
	
	private static Dictionary<FBSystem.Operation, bool> _operations;

	/// <summary>
	/// Invoked by ON_LOGGED_IN after a login succeeds or fails, once the login callback has run.
	/// </summary>
	public Action<bool> onLoggedIn;

	#region Logging

	protected void INIT()
	{
		if( settings.debugLogging )
		{
		}
	}

	protected void ON_LOGGED_IN( bool isLoggedIn )
	{
		if( settings.debugLogging )
		{
		}
		
		if( onLoggedIn != null )
		{
			onLoggedIn( isLoggedIn );
		}
	}

	protected void LOG_IN_BEGIN( Action<bool, string> action )
	{
		if( settings.debugLogging )
		{
		}
		
		OnOperationBegan( Operation.LogIn );
		
		_logInAction = action;
	}
	
	protected void LOG_IN_END( bool success, string s )
	{
		if( settings.debugLogging )
		{
		}

		if( _logInAction != null )
		{
			// The caller's callback runs while the operation is still flagged as in progress; the
			// flag clears only after onOperationEnded.
			_logInAction( success, s );
		}
		
		OnOperationEnded( Operation.LogIn );
	}

	protected void AUTHORISE_PUBLISHING_BEGIN( string[] permissions, Action<bool, string> action )
	{
		string s = string.Empty;
		// Permissions must not be null here. For example, a and b give "\"a\" \"b\" ".
		foreach( string p in permissions )
		{
			s += string.Format( "\"{0}\" ", p );
		}
		if( settings.debugLogging )
		{
		}
		
		OnOperationBegan( Operation.AuthorisePublishing );
		
		_authorisePublishingAction = action;
	}
	
	protected void AUTHORISE_PUBLISHING_END( bool success, string s )
	{
		if( settings.debugLogging )
		{
		}

		if( _authorisePublishingAction != null )
		{
			_authorisePublishingAction( success, s );
		}
		
		OnOperationEnded( Operation.AuthorisePublishing );
	}

	protected void LOG_OUT()
	{
		if( settings.debugLogging )
		{
		}
	}

	protected void GRAPH_REQUEST_BEGIN( string request, FB.RequestType requestType, Dictionary<string, object> parameters, Action<bool, string, object> action )
	{
		string s = string.Empty;
		if( parameters != null )
		{
			foreach( KeyValuePair<string, object> p in parameters )
			{
				s += string.Format( "(\"{0}\"->\"{1}\") ", p.Key, p.Value );
			}
		}
		if( settings.debugLogging )
		{
		}
		
		OnOperationBegan( Operation.GraphRequest );
		
		_graphRequestAction = action;
	}
	
	protected void GRAPH_REQUEST_END( bool success, string s, object o )
	{
		if( settings.debugLogging )
		{
		}

		if( _graphRequestAction != null )
		{
			_graphRequestAction( success, s, o );
		}
		
		OnOperationEnded( Operation.GraphRequest );
	}

	protected void POST_BEGIN( FB.PostParams postParams, Action<bool, string, FB.Post> action )
	{
		if( settings.debugLogging )
		{
		}
		
		OnOperationBegan( Operation.Post );
		
		_postAction = action;
	}
	
	protected void POST_END( bool success, string s, FB.Post post )
	{
		if( settings.debugLogging )
		{
		}

		if( _postAction != null )
		{
			_postAction( success, s, post );
		}
		
		OnOperationEnded( Operation.Post );
	}

	protected void SHOW_DIALOG_BEGIN( string dialog, Dictionary<string, string> parameters, Action<bool, string> action )
	{
		string s = string.Empty;
		if( parameters != null )
		{
			foreach( KeyValuePair<string, string> p in parameters )
			{
				s += string.Format( "(\"{0}\"->\"{1}\") ", p.Key, p.Value );
			}
		}
		if( settings.debugLogging )
		{
		}
		
		OnOperationBegan( Operation.ShowDialog );
		
		_showDialogAction = action;
	}
	
	protected void SHOW_DIALOG_END( bool success, string s )
	{
		if( settings.debugLogging )
		{
		}

		if( _showDialogAction != null )
		{
			_showDialogAction( success, s );
		}
		
		OnOperationEnded( Operation.ShowDialog );
	}

	protected void CHECK_SESSION_VALIDITY_ON_SERVER_BEGIN()
	{
		if( settings.debugLogging )
		{
		}
	}

	protected void CHECK_SESSION_VALIDITY_ON_SERVER_END( bool b, Action<bool> onCompletionAction )
	{
		if( settings.debugLogging )
		{
		}

		// Unlike the other END helpers, this invokes the callback without a null check.
		onCompletionAction( b );
	}

	protected void GET_SESSION_PERMISSIONS_ON_SERVER_BEGIN()
	{
		if( settings.debugLogging )
		{
		}
	}

	protected void GET_SESSION_PERMISSIONS_ON_SERVER_END( string s, List<string> list, Action<string, List<string>> onCompletionAction )
	{
		if( settings.debugLogging )
		{
		}

		if( list == null )
		{
			if( settings.debugLogging )
			{
			}
		}
		else
		{
			if( settings.debugLogging )
			{
			}

			foreach( string p in list )
			{
				if( settings.debugLogging )
				{
				}
			}
		}

		// The list may be null and is passed on unchanged.
		onCompletionAction( s, list );
	}

	#endregion

	#region Private Methods
	
	/// <summary>
	/// The flag is set before listeners run, so IsOperationInProgress returns true inside
	/// onOperationBegan.
	/// </summary>
	private void OnOperationBegan( Operation operation )
	{
		_operations[operation] = true;
		if(  onOperationBegan != null )
		{
			onOperationBegan( operation );
		}
	}
	
	/// <summary>
	/// Listeners run before the flag clears, so inside onOperationEnded the operation still reads
	/// as in progress.
	/// </summary>
	private void OnOperationEnded( Operation operation )
	{
		if(  onOperationEnded != null )
		{
			onOperationEnded( operation );
		}
		_operations[operation] = false;
	}
	
	#endregion
}
