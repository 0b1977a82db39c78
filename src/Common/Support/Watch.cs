/*
 * Marks a field, property or method at most once, optionally naming a method by string, which
 * hasIsEnabledMethod checks for non-empty. Watcher destroys itself in Awake.
 */
using UnityEngine;
using System;

namespace Common.Support {
    // ATTRIBUTE
    [AttributeUsage( (AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Method), AllowMultiple = false )]
    public class Watch : Attribute {
		public Watch () {
		}
		public Watch ( string isEnabledMethod ) {
			this.isEnabledMethod = isEnabledMethod;
		}
		
		public string	isEnabledMethod		{ get; private set; }
		public bool		hasIsEnabledMethod	{ get { return !string.IsNullOrEmpty( isEnabledMethod ); } }
	}
	
	public class Watcher : MonoBehaviour {
		void Awake () {
			Component.Destroy( this );
		}
	}
}
