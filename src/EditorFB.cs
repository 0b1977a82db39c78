/*
 * Adds public session fields and per-operation result fields to CommonFB; no code in this class
 * reads them.
 */
using UnityEngine;


public class EditorFB : CommonFB
{
	#region FBSystem
	
	public string accessToken;

	public bool useAccessToken = true;

	public bool isSessionValid;

	public bool isPublishAuthorised;

	public string[] sessionPermissions = new string[]{};

	public bool logInResult = true;

	public bool authorisePublishingResult = true;

	public bool graphRequestResult = true;

	public bool postResult = true;

	public bool showDialogResult = true;

	#endregion
}
