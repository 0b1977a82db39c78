/*
 * Declares three public bools: isLoggedIn starts false, and logInResult and postResult start true.
 */
using UnityEngine;
using Common.Support;

public class EditorTW : TWSystem {
	// PROPERTIES
	public	bool	isLoggedIn			= false,
					logInResult			= true,
					postResult			= true;
}
