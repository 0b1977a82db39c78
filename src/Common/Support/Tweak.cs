/*
 * Defines a repeatable attribute for fields, properties and methods that carries a label,
 * IsEnabled and OnDone strings, a group number and name, and optional positional arguments.
 * Tweaker destroys itself in Awake.
 */
using UnityEngine;
using System;

namespace Common.Support {
    // ATTRIBUTE
    [AttributeUsage( (AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Method), AllowMultiple = true )]
    public class Tweak : Attribute {
		public string	Label				= null,
						IsEnabled			= null,
						OnDone				= null;
		public int		Group				= 0;
		public string	groupName			= null;
		
		public Tweak () {
		}
		public Tweak ( params object[] arguments ) {
			Label = IsEnabled = OnDone = null;
			Arguments = arguments;
		}
		
		public object[]	Arguments			{ get; private set; }
		/// <summary>
		/// The null check must come first because numArguments reads Length, which throws on the
		/// null array the parameterless constructor leaves.
		/// </summary>
		public bool		hasArguments		{ get { return Arguments != null && numArguments > 0; } }
		public int		numArguments		{ get { return Arguments.Length; } }
		
		public bool		hasLabel			{ get { return !string.IsNullOrEmpty( Label ); } }
		public bool		hasIsEnabled		{ get { return !string.IsNullOrEmpty( IsEnabled ); } }
		public bool		hasOnDone			{ get { return !string.IsNullOrEmpty( OnDone ); } }
	}
	
	public class Tweaker : MonoBehaviour {
		void Awake () {
			Component.Destroy( this );
		}
	}
}
