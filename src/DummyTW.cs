/*
 * A TWSystem whose Init is empty and whose four other overrides all return false, so callbacks
 * passed to LogIn or Post are never invoked.
 */
using UnityEngine;
using Common.Support;
using System;

public class DummyTW : TWSystem {
	// INIT
	public DummyTW () {
	}
	public override void Init () {
	}
	// ACTIONS
	public override bool IsLoggedIn () {
		return false;
	}
	public override bool LogIn ( Action<bool,string> onCompletionAction ) {
		return false;
	}
	public override bool LogOut () {
		return false;
	}
	public override bool Post ( string text, Action<bool,string> onCompletionAction ) {
		return false;
	}
	
}
